/*
 * Generic tree node for checkbox trees, where T is the concrete subclass, so Parent, Children and
 * Ref are typed as that subclass. Setting Parent subscribes the parent to the child's
 * OnCheckedChanged, so a check change flows up through Child_OnCheckedChanged and can check or
 * uncheck the parent in All mode. A reference node forwards Checked, LastCheck, ChildrenCount and
 * related state to its Ref target. Each check gets a LastCheck stamp from a counter kept on the
 * root, and Child_OnCheckedChanged and VerifyCheckWithParent compare these stamps to decide
 * whether a parent or a child wins.
 */
using TordeTra.Plugins.ReportsManager.Data;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public class BaseElement<T> 
        where T : BaseElement<T>
    {
        /// <summary>
        /// Subclasses override this with their own DATA_TYPE; the base value is returned only for
        /// elements without an override.
        /// </summary>
        public virtual byte GetDataType()
        {
            return 0xFF;
        }

        public string Name { get; set; } = "";

        private T _parent = default;
        [JsonIgnore]
        public T Parent
        {
            get
            {
                return _parent;

            }
            // The old parent is unsubscribed before the new one subscribes, so a node never
            // reports to two parents. This does not add to or remove from either parent's Children
            // or ChildrenHash, and HasChildren on the old parent is left set.
            set
            {
                if (_parent == value)
                    return;

                // NotifyAboutChild runs before _parent changes, so a handler it fires immediately
                // still sees the previous Parent on this element.
                if (_parent is BaseElement<T> old) old.NotifyAboutChild(this, false);
                if (value is BaseElement<T> @new) @new.NotifyAboutChild(this, true);
                _parent = value;

                if (_parent != null)
                    _parent.HasChildren = true;
            }


        }

        private T _rootParent = default;
        [JsonIgnore]
        public T RootParent
        {
            get
            { 
                // Resolved lazily and cached on first read, so a later reparenting does not change
                // it. The root itself yields null. Example: for A > B > C, A gives null, B gives
                // A, and C takes B's cached A.
                if(_rootParent == null)
                {
                    if (Parent != null && Parent.RootParent != null)
                        _rootParent = Parent.RootParent;
                    else if (Parent != null && Parent.RootParent == null)
                        _rootParent = Parent;
                }

                return _rootParent;
            }
        }

        private HashSet<T> _children = new HashSet<T>();
        public HashSet<T> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        public Dictionary<string, T> ChildrenHash { get; set; } = new Dictionary<string, T>();

        public bool HasChildren { get; set; }

        /// <summary>
        /// -1 means the total is not known, which turns off the incomplete-load test in
        /// IsPartlyChecked.
        /// </summary>
        private int _childrenCount = -1;
        public int ChildrenCount
        {
            get
            {
                if(IsReference && Ref != null)
                    return Ref.ChildrenCount;
                return _childrenCount;
            }
            set
            {
                if(IsReference && Ref != null)
                    Ref.ChildrenCount = value;
                else
                    _childrenCount = value;
            }
        }

        private int _checkCounter = 0;
        [JsonIgnore]
        public int CheckCounter
        {
            // The counter lives only on the root: every node forwards to RootParent, so all check
            // stamps in one tree come from a single sequence.
            get
            {
                if(RootParent == null)
                    return _checkCounter;
                return RootParent.CheckCounter;
            }
            set
            {
                if(RootParent==null)
                    _checkCounter = value;
                else
                    RootParent.CheckCounter = value;
            }
        }
        /// <summary>
        /// A stamp of the most recent check operation; -1 means the node has never been checked
        /// through the Checked setter.
        /// </summary>
        private int _lastCheck = -1;
        [JsonIgnore]
        public int LastCheck
        {
            get
            {
                if (IsReference && Ref != null)
                    return Ref.LastCheck;
                return _lastCheck;
            }
            set
            {
                if (IsReference && Ref != null)
                {
                    if (Ref.LastCheck != value)
                        Ref.LastCheck = value;
                    return;
                }

                if (_lastCheck == value)
                    return;
                _lastCheck = value;
            }
        }

        private bool _checked = false;
        public bool Checked
        {
            get 
            {
                if (IsReference && Ref != null)
                    return Ref.Checked;
                return _checked; 
            }
            // A reference node writes through to Ref and keeps no value of its own. A reference
            // whose Ref is null ignores the assignment.
            set
            {
                if (IsReference && Ref != null)
                {
                    if (Ref.Checked != value)
                        Ref.Checked = value;
                    return;
                }

                if (!IsReference)
                {
                    // The stamp is taken even when the value does not change. The first set moves
                    // -1 to 0 without touching the counter. Later sets increment the root counter
                    // and store its new value, so with a counter at 4 the node gets 5.
                    LastCheck = LastCheck == -1 ? 0 : ++CheckCounter;

                    if (_checked == value)
                        return;
                    _checked = value;
                    // Records the tree's mode at the moment of change, which VerifyCheckWithParent
                    // later reads from the parent.
                    _lastCheckedMode = CheckSelectMode;
                    OnCheckedChanged?.Invoke(this);
                }
            }
        }

        [JsonIgnore]
        public bool Expanded
        { get; set; }

        public event System.Action<BaseElement<T>>? OnCheckedChanged;

        public bool IsReference { get; set; }
        private T _ref = default;
        [JsonIgnore]
        public T Ref
        {
            get
            {
                return _ref;
            }
            // The forwarding handler reads Parent when the event fires, not when Ref is set, so it
            // reaches whichever parent this reference node has at that time.
            set
            {
                if (_ref == value)
                    return;
                _ref = value;
                if(_ref != null)
                    _ref.OnCheckedChanged += s =>
                    {
                        if (Parent is BaseElement<T> par)
                            par.Child_OnCheckedChanged(this);
                    };
            }
        }

        public List<TreeViewPath> RefsPaths { get; set; } = new List<TreeViewPath>();

        public TreeViewPath OrigPath { get; set; }

        private CheckSelectMode _checkSelectMode = CheckSelectMode.None;
        [JsonIgnore]
        public CheckSelectMode CheckSelectMode
        {
            // Reads walk up to the topmost ancestor. Writes are stored on every level on the way
            // up, but only the root's value is ever read back.
            get
            {
                if (Parent!= null)
                    return Parent.CheckSelectMode;
                return _checkSelectMode;
            }
            set
            {
                if (Parent != null)
                    Parent.CheckSelectMode = value;

                if(_checkSelectMode != value)
                    _checkSelectMode = value;
            }
        }
        private CheckSelectMode _lastCheckedMode = CheckSelectMode.None;
        [JsonIgnore]
        public CheckSelectMode LastCheckedMode
        {
            get
            {
                if (IsReference && Ref != null)
                    return Ref.LastCheckedMode;
                return _lastCheckedMode;
            }
            set
            {
                // Unlike Checked, this writes to Ref and also keeps the value locally.
                if (IsReference && Ref != null)
                    Ref.LastCheckedMode = value;

                if (_lastCheckedMode != value)
                    _lastCheckedMode = value;
            }
        }

        public bool ReadOnly { get; set; }

        public bool PartlyChecked { get; set; }

        /// <summary>
        /// isVisual selects what the checkbox shows. Visually, a checked node is never partial.
        /// Non-visually, a node also counts as partial when only some of its known children are
        /// loaded: ChildrenCount 5 with 3 loaded children returns true, while 0 loaded children
        /// does not.
        /// </summary>
        public virtual bool IsPartlyChecked(bool isVisual = false)
        {
            // Read-only nodes return the snapshot taken in the copy constructor instead of
            // evaluating their children.
            if (ReadOnly)
                return PartlyChecked;

            if (IsReference && Ref != null)
                return Ref.IsPartlyChecked(isVisual);

            if (isVisual && Checked)
                return false;

            if (Children.Any(x => x.Checked || x.IsPartlyChecked(isVisual)))
                return true;

            // Неполный сбор аналитических данных,
            // этот элемент дерева не "развернут" в результат запроса
            if (!isVisual && ChildrenCount!=-1 && Children.Count>0 && ChildrenCount != Children.Count)
                return true;

            return false;
        }

        /// <summary>
        /// For a reference child, the subscription goes on its Ref target, so the handler receives
        /// the Ref as the sender. If the child is already checked, the handler runs at once so the
        /// parent reconciles straight away.
        /// </summary>
        public void NotifyAboutChild(BaseElement<T> child, bool added)
        {
            if (added)
            {
                if (child.IsReference && child.Ref != null)
                {
                    child.Ref.OnCheckedChanged += Child_OnCheckedChanged;
                    if (child.Ref.Checked)
                        Child_OnCheckedChanged(child.Ref);
                }
                else
                {
                    child.OnCheckedChanged += Child_OnCheckedChanged;
                    if (child.Checked)
                        Child_OnCheckedChanged(child);
                }
            }
            else
            {
                if (child.IsReference && child.Ref != null)
                    child.Ref.OnCheckedChanged -= Child_OnCheckedChanged;
                else
                    child.OnCheckedChanged -= Child_OnCheckedChanged;
            }
        }

        public virtual string GetNumber()
        {
            return "";
        }

        public virtual string GetId()
        {
            return "";
        }

        public virtual string GetIcon()
        {
            return "";
        }

        /// <summary>
        /// Walks up through Parent, then reverses, so the result runs from the root down and ends
        /// with this node. Example: A &gt; B &gt; C gives [A, B, C], as ids or as names depending
        /// on the names flag.
        /// </summary>
        public List<string> PathToThis(bool names = false)
        {
            List<string> res = new List<string>();

            var cur = this;
            while(cur != null)
            {
                res.Add(names ? cur.Name : cur.GetId());
                cur = cur.Parent;
            }

            res.Reverse();

            return res;
        }

        [JsonIgnore]
        public string Margin { get; set; } = "";

        public BaseElement() { }

        /// <summary>
        /// When whole is true, Ref, Parent and Children are taken over: Children is the same
        /// HashSet instance as the source's, and assigning Parent and Ref subscribes this copy to
        /// their events. When whole is false, those links stay unset. _checked is copied directly,
        /// so no stamp is taken and no event is raised; LastCheck stays -1.
        /// </summary>
        public BaseElement(T el, bool whole = true)
        {
            IsReference = el.IsReference;

            OrigPath = el.OrigPath;
            RefsPaths = el.RefsPaths;

            if (whole)
            {
                Ref = el.Ref;
                Parent = el.Parent;
                Children = el.Children;
            }

            _checked = el.Checked;
            Name = el.Name;
            HasChildren = el.HasChildren;
            // IsReference is already copied at this point. With whole set and a non-null Ref, this
            // assignment goes to Ref.ChildrenCount; otherwise it stays on the copy.
            ChildrenCount = el.ChildrenCount;
            PartlyChecked = el.IsPartlyChecked(true);
            ReadOnly = el.ReadOnly;
        }

        /// <summary>
        /// The base returns null; CoreObject and Event override it with their copy constructors.
        /// </summary>
        public virtual T CreateCopy(bool whole = true)
        {
            return default;
        }

        /// <summary>
        /// This only acts in All mode and ignores a child whose stamp is older than this node's
        /// own. The node takes the all-children state only when that state matches the child that
        /// changed. If the last child is checked, the node becomes checked; if any child is
        /// unchecked, the node becomes unchecked; if one child is checked while others are not,
        /// nothing changes. Setting Checked raises this node's event, so the change climbs further
        /// up.
        /// </summary>
        public void Child_OnCheckedChanged(BaseElement<T> child)
        {
            if (IsReference && Ref!=null)
                return;

            if (CheckSelectMode != CheckSelectMode.All)
                return;

            if (child.LastCheck < LastCheck)
                return;

            bool allChecked = true;

            foreach(var child1 in Children)
                if (!child1.Checked)
                {
                    allChecked = false;
                    break;
                }

            if (allChecked == child.Checked)
                Checked = allChecked;
        }

        /// <summary>
        /// In None mode, _checked is written directly, with no stamp and no event. For any other
        /// mode, including null, the value goes through the setter. Either way, LastCheck is then
        /// overwritten with the given stamp.
        /// </summary>
        public void SetCheckWithTime(bool check, int lastCheck = 0, CheckSelectMode? mode = null)
        {
            if (mode == CheckSelectMode.None)
                _checked = check;
            else
                Checked = check;

            LastCheck = lastCheck;
        }

        /// <summary>
        /// Copies the parent's state when the parent was last changed in a mode other than None and
        /// has a newer stamp. Example: parent stamp 7, child stamp 3, so the child takes the
        /// parent's Checked value with stamp 7.
        /// </summary>
        public void VerifyCheckWithParent()
        {
            if (Parent == null)
                return;
            if (Parent.LastCheckedMode == CheckSelectMode.None)
                return;

            if (Parent.LastCheck <= LastCheck)
                return;

            SetCheckWithTime(Parent.Checked, Parent.LastCheck, Parent.LastCheckedMode);
        }
    }
}
