/*
 * Tree node for events with data type 1, identified by a Guid that CalcId derives from its number,
 * type, prototype and name. It overrides the partial-check rule, so an event counts as partial
 * when it is checked but some children are not.
 */
using System;
using System.Linq;
using TordeTra.Plugins.ReportsManager.Shared.Tools;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class Event : BaseElement<Event>
    {
        public const byte DATA_TYPE = 1;

        public override byte GetDataType()
        {
            return DATA_TYPE;
        }

        public Guid Id { get; set; }
        public int Number { get; set; }
        public string Type { get; set; } = "";
        public string Prototype { get; set; } = "";
        public bool ObjectType { get; set; }

        public Event() { }

        public Event(Event ev, bool whole = true) : base(ev, whole)
        {
            Id = ev.Id;
            Number = ev.Number;
            Type = ev.Type;
            Prototype = ev.Prototype;
            ObjectType = ev.ObjectType;
        }

        public override Event CreateCopy(bool whole = true)
        {
            return new Event(this, whole);
        }

        public override string GetId()
        {
            return Id.ToString();
        }

        /// <summary>
        /// The Id is computed only when this is called, so later edits to the four fields leave it
        /// stale until the next call. Example: Number 5, Type "a", Prototype "b", Name "c" hashes
        /// the string "5_a_b_c".
        /// </summary>
        public void CalcId()
        {
            Id = Tools.Helpers.HashStringToGuid($"{Number}_{Type}_{Prototype}_{Name}");
        }

        /// <summary>
        /// This inverts the base rule: visually, an unchecked event is never partial, and a checked
        /// event with any unchecked or partial child is. Example: a checked event with two
        /// children, one unchecked, returns true.
        /// </summary>
        public override bool IsPartlyChecked(bool isVisual = false)
        {
            if (ReadOnly)
                return PartlyChecked;

            if (IsReference && Ref != null)
                return Ref.IsPartlyChecked(isVisual);

            // Чтобы отображалось "неполностью выбрано"
            if (isVisual && !Checked)
                return false;

            if (Children.Any(x => x.Checked==false || x.IsPartlyChecked(isVisual)))
                return true;


            // Неполный сбор аналитических данных,
            // этот элемент дерева не "развернут" в результат запроса
            if (!isVisual && ChildrenCount != -1 && Children.Count > 0 && ChildrenCount != Children.Count)
                return true;

            return false;
        }
    }
}
