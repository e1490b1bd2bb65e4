/*
 * Editor panel for an alarm statistics report: it renders a date range picker, a "Split actions"
 * checkbox and a checkable object tree, and turns the chosen values into report parameters
 * serialized as JSON. On initialization it loads localization, requests the root objects and the
 * saved presets through the plugin's data calls, and in history mode restores earlier parameters
 * and makes the inputs read-only. The tree fetches child objects through a cascaded function that
 * reuses data channel 0. Preset changes arriving through OnPresetUpdate add, rename or remove
 * entries in the shared preset list. GetJParams gathers marked objects from the whole tree, and
 * ValidateParams collects messages from the captured date and tree components.
 */
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TordeTra.Plugins.ReportsManager.Shared.Data;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.FastComponents;
using TordeTra.Shared;
using TordeTra.Shared.Blazor;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Tools;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using ParamsModel = AlarmStatistics.ParamsModel;

namespace AlarmStatistics
{
            /// <summary>
            /// Holds the editor state in protected fields that the render tree binds two ways, so
            /// user edits write straight back into _beginDate, _endDate and _splitActions.
            /// </summary>
            public class AlarmEditor : BaseFEPlugin
            {
                protected override void BuildRenderTree(RenderTreeBuilder __builder)
                {
                    // Lays out a vertical stack with no spacing and vertical scrolling, containing
                    // the date range, the checkbox and the object tree.
                    __builder.OpenComponent<MudStack>(0);
                    __builder.AddComponentParameter(1, "Spacing", (((global::System.Int32)(0))));
                    __builder.AddComponentParameter(2, "Class", "mud-height-full overflow-x-hidden overflow-y-scroll");
                    __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<TordeTra.Plugins.ReportsManager.Shared.FastComponents.RangeDateTime>(4);
                        // In history mode the inputs only show the restored values and cannot be
                        // edited.
                        __builder2.AddComponentParameter(5, "ReadOnly", (((global::System.Boolean)(IsHistory))));
                        __builder2.AddComponentParameter(6, "BeginDateTime", (_beginDate));
                        __builder2.AddComponentParameter(7, "BeginDateTimeChanged", (Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _beginDate = __value, _beginDate))));
                        __builder2.AddComponentParameter(8, "EndDateTime", (_endDate));
                        __builder2.AddComponentParameter(9, "EndDateTimeChanged", (Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _endDate = __value, _endDate))));
                        // The captured reference is what ValidateParams later calls; it stays null
                        // until this component has rendered.
                        __builder2.AddComponentReferenceCapture(10, (__value) => {
                            ReportDateTime = (global::TordeTra.Plugins.ReportsManager.Shared.FastComponents.RangeDateTime)__value;
                        });
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(11, "\n\n\t");
                        __builder2.OpenComponent<MudCheckBox<bool>>(12);
                        __builder2.AddComponentParameter(13, "Color", MudBlazor.Color.Primary);
                        __builder2.AddComponentParameter(14, "Dense", (((global::System.Boolean)(true))));
                        __builder2.AddComponentParameter(15, "Class", (((global::System.String)("ml-1"))));
                        __builder2.AddComponentParameter(16, "ReadOnly", (((global::System.Boolean)(IsHistory))));
                        __builder2.AddComponentParameter(17, "Value", (((global::System.Boolean)(_splitActions))));
                        __builder2.AddComponentParameter(18, "ValueChanged", (Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _splitActions = __value, _splitActions))));
                        __builder2.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.AddContent(20, (TR["Split actions"]));
                        }));
                        __builder2.CloseComponent();
                        __builder2.AddMarkupContent(21, "\n\n\t");
                        // Cascades RequestCOChildsFunc under the name "RequestChildsFunc" so the
                        // tree view below can request children of a node when it needs them.
                        __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<global::System.Func<string, global::System.Threading.Tasks.Task<global::System.Collections.Generic.HashSet<global::TordeTra.Plugins.ReportsManager.Shared.Data.CoreObject>>>>>(22);
                        __builder2.AddComponentParameter(23, "Value", (global::System.Func<string, global::System.Threading.Tasks.Task<global::System.Collections.Generic.HashSet<global::TordeTra.Plugins.ReportsManager.Shared.Data.CoreObject>>>)(RequestCOChildsFunc));
                        __builder2.AddComponentParameter(24, "Name", "RequestChildsFunc");
                        __builder2.AddComponentParameter(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                            __builder3.OpenComponent<TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreeView<TordeTra.Plugins.ReportsManager.Shared.Data.CoreObject>>(26);
                            __builder3.AddComponentParameter(27, "Data", (_coreObjects));
                            __builder3.AddComponentParameter(28, "ShowPartlyCheck", (((global::System.Boolean)(true))));
                            // SendData and SetPreset come from the base plugin and let the tree
                            // pass its own actions back through the plugin.
                            __builder3.AddComponentParameter(29, "SendDataAction", (global::System.Action<string, System.Byte>)(SendData));
                            __builder3.AddComponentParameter(30, "SetPresetAction", (global::System.Action<string, System.Byte>)(SetPreset));
                            __builder3.AddComponentParameter(31, "Presets", (_objectsTemplates));
                            // Captured so initialization can refresh the tree and preset handling
                            // can select a new preset; both steps check it for null first.
                            __builder3.AddComponentReferenceCapture(34, (__value) => {
                                ObjectsTreeView = (global::TordeTra.Plugins.ReportsManager.Shared.FastComponents.FastTreeView<global::TordeTra.Plugins.ReportsManager.Shared.Data.CoreObject>)__value;
                            });
                            __builder3.CloseComponent();
                        }));
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();
                }
            /// <summary>
            /// Starts as a plain LocalesService so TR is never null before the cached localization
            /// replaces it in OnInitializedAsync.
            /// </summary>
            protected ILocalesService TR = new LocalesService();
            [Inject]
            private ICacheLocalesService CacheTR { get; set; }

              public override Guid PluginGUID => AlarmPluginInfo.PLUGIN_GUID;

            // некоторые компоненты отличие параметров из-за сериализации и эти компоненты нужно обновлять
            // чтобы удобно было делать и конструировать параметры для отправки
            #region Компоненты состоящие из нескольких элементов.

            /// <summary>
            /// Посылка выбора диапазона дат.
            /// </summary>
            protected RangeDateTime ReportDateTime { get; set; }

            #endregion

            /// <summary>
            /// Выбранные объекты.
            /// </summary>
            protected HashSet<CoreObject> _coreObjects = new HashSet<CoreObject>();

            #region Вспомогательный функционал

            /// <summary>
            /// Дополнительные доступные параметры для отправки свойств реактивному отчёту.
            /// </summary>
            protected bool _splitActions = false;

            #endregion

            #region Все доступные шаблоны.

            /// <summary>
            /// Replaced by the server list during initialization, then changed in place by the
            /// OnPresetUpdate handler, and passed to the tree as its Presets.
            /// </summary>
            protected List<FastTreePreset> _objectsTemplates = new List<FastTreePreset>();
            #endregion

            /// <summary>
            /// Компонент реализующий отображение иерархии и выбор.
            /// </summary>
            protected FastTreeView<CoreObject> ObjectsTreeView { get; set; }

            /// <summary>
            /// The default range starts at midnight on the first day of the current month and ends
            /// at the current minute with seconds cleared. For example, at 14:37:52 on the 15th,
            /// the range runs from 00:00 on the 1st to 14:37:00 on the 15th.
            /// </summary>
            protected DateTime? _beginDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            protected DateTime? _endDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, DateTime.Now.Hour, DateTime.Now.Minute, 0);

            /// <summary>
            /// Uses the same channel 0 as the root request in OnInitializedAsync, passing the
            /// tree's argument string through unchanged.
            /// </summary>
            protected async Task<HashSet<CoreObject>> RequestCOChildsFunc(string x)
            {
                HashSet<CoreObject>? coreObjs;
                (await GetDataWithArgs(0, x)).TryDeserialize(out coreObjs);
                // A reply that yields no set becomes an empty set, so the tree always receives a
                // collection.
                return coreObjs ?? new();
            }

            protected override async Task OnInitializedAsync()
            {

                // Loaded first, so the labels rendered after initialization use the plugin's own
                // translation file.
                TR = await CacheTR.GetLocalizationForFileAsync("web/reports/plugins/AlarmStatistics.dll.tr");

                OnUpdate += (d) =>
                {
                };

                // Registered before any data is requested, so preset updates are handled from the
                // start.
                OnPresetUpdate += (d) =>
                {
                    FastTreePreset? preset;
                    if (d.TryDeserialize(out preset) && preset != null)
                    {

                        //Шаблоны.
                        //Если такой объект уже есть. То мы его обновляем.
                        FastTreePreset? fl = _objectsTemplates.Find(x => x.Id == preset.Id);
                        // Presets are matched by Id. An existing preset whose update carries an
                        // empty name is removed; otherwise only its name changes.
                        if (fl != null)
                        {
                            if (preset.Name == "") _objectsTemplates.Remove(fl);
                            else fl.Name = preset.Name;
                        }
                        //Если нет, то создаём.
                        else
                        {
                            // A preset with an unknown Id is appended and, when the tree reference
                            // already exists, becomes the tree's selected preset.
                            _objectsTemplates.Add(preset);
                            if (ObjectsTreeView != null) ObjectsTreeView.SelectedPreset = preset;
                        }

                    }
                };

                // Запрос объектов
                var str = await GetDataWithArgs(0, JsonSerializer.Serialize(new TreeViewPath()));
                HashSet<CoreObject>? coreObjs;
                // The root objects are requested with a default TreeViewPath. A reply that cannot
                // be read leaves the current empty set in place.
                if (str.TryDeserialize(out coreObjs) && coreObjs != null)
                {
                    _coreObjects = coreObjs;
                    // Before the first render the tree reference is still null; the new set then
                    // reaches the tree through its Data parameter.
                    if (ObjectsTreeView != null) await ObjectsTreeView.UpdateDataAsync();
                }

                str = await GetPresets(0);
                List<FastTreePreset>? fps;
                // The server's preset list replaces the local one only when it can be read.
                if (str.TryDeserialize(out fps) && fps != null)
                {
                    _objectsTemplates = fps;
                }

                // Восстановление данных если это режим просмотра.
                if (IsHistory)
                {
                    // Channel 1 returns the parameters saved with the report, so a viewed report
                    // shows the dates and option it was built with.
                    str = await GetData(1);
                    ParamsModel? par;

                    // Диапазоны дат.
                    if (str.TryDeserialize(out par) && par != null)
                    {
                        _beginDate = par.DateBegin;
                        _endDate = par.DateEnd;
                        _splitActions = par.SplitActions;
                    }
                }

                // The base initialization runs only after all data and handlers are in place.
                await base.OnInitializedAsync();
            }

            public override string GetJParams()
            {
                // Walks the tree depth first and records every node whose LastCheck is positive,
                // at any depth, even under a parent that is not recorded. TryAdd keeps the first
                // entry for a repeated Id, and a parent is added before its children.
                static Dictionary<Guid, ParamsModel.ObjTime> getSelectedObjects(HashSet<CoreObject> cObjs)
                {
                    Dictionary<Guid, ParamsModel.ObjTime> coresByData = new();
                    foreach (var x in cObjs)
                    {
                        if (x.LastCheck > 0) coresByData.TryAdd(x.Id, new(x.LastCheck, x.Checked, x.LastCheckedMode));
                        foreach (var y in getSelectedObjects(x.Children))
                            coresByData.TryAdd(y.Key, y.Value);
                    }

                    return coresByData;
                }

                // Objects is always sent as an empty list with Include set to true; the selection
                // itself travels in ObjTimes.
                SelectedList<Guid> priors = new() { Include = true };
                Dictionary<Guid, ParamsModel.ObjTime> coresByData = new();
                if (_coreObjects != null)
                {
                    coresByData = getSelectedObjects(_coreObjects);
                }

                // A missing begin or end date is sent as DateTime.MinValue, not null.
                ParamsModel par = new ParamsModel()
                {
                    DateBegin = _beginDate ?? DateTime.MinValue,
                    DateEnd = _endDate ?? DateTime.MinValue,
                    SplitActions = _splitActions,
                    ObjTimes = coresByData,
                    Objects = priors
                };
                return JsonSerializer.Serialize(par);
            }
            public override string[] ValidateParams()
            {
                List<string> result = new List<string>();

                // Each component is asked only when its reference has been captured, and an empty
                // message counts as no error.
                var f = ReportDateTime?.Validate();
                if (!string.IsNullOrEmpty(f)) result.Add(f);

                f = ObjectsTreeView?.Validate();
                if (!string.IsNullOrEmpty(f)) result.Add(f);

                // Holds at most two messages, date range first and tree second.
                return result.ToArray();
            }
            }
}
