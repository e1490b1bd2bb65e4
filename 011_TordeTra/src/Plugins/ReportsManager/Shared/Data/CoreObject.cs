/*
 * Tree node for core objects with data type 0. It adds a Guid id, a type string, an optional
 * number and an icon file name, and uses the Guid as both its path id and its string form.
 */
using System;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class CoreObject : BaseElement<CoreObject>
    {
        public const byte DATA_TYPE = 0;

        public override byte GetDataType()
        {
            return DATA_TYPE;
        }

        public Guid Id { get; set; }
        public string Type { get; set; } = "";
        public int? Number { get; set; }
        /// <summary>
        /// Number 12 renders as "[12]"; a null number falls back to the empty base string.
        /// </summary>
        public override string GetNumber()
        {
            return Number != null ? $"[{Number}]" : base.GetNumber();
        }
        public override string GetId()
        {
            return Id.ToString();
        }
        public string Icon { get; set; } = "";
        public override string GetIcon()
        {
            // An empty Icon yields an empty string, which makes FastTreeViewItem skip the image.
            return !string.IsNullOrEmpty(Icon) ? "Assets/objects_icons/" + Icon : "";
        }

        public CoreObject() { }

        /// <summary>
        /// A call with one argument binds here rather than to the overload with the optional flag;
        /// both copy the links as well.
        /// </summary>
        public CoreObject(CoreObject co): base(co)
        {
            Id = co.Id;
            Type = co.Type;
            Number = co.Number;
            Icon = co.Icon;
        }

        public CoreObject(CoreObject co, bool whole = true) : base(co, whole)
        {
            Id = co.Id;
            Type = co.Type;
            Number = co.Number;
            Icon = co.Icon;
        }

        public override CoreObject CreateCopy(bool whole = true)
        {
            return new CoreObject(this, whole);
        }

        public override string ToString()
        {
            return Id.ToString();
        }

    }
}
