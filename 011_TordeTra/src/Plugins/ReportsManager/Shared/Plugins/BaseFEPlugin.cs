/*
 * Base Blazor component for a plugin's front-end panel. The host passes delegates as parameters
 * for reading data, sending data, and loading or saving presets. The protected wrappers let
 * subclasses call those delegates. Pushes from the host arrive through InvokeOnUpdate and
 * InvokeOnPresetUpdate, which raise the matching events.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace TordeTra.Plugins.ReportsManager.Shared.Plugins;

public abstract class BaseFEPlugin : ComponentBase
{
  public abstract Guid PluginGUID { get; }

  [Parameter]
  public Func<int, Task<string>>? GetDataFunc { get; set; }

  [Parameter]
  public Func<int, string, Task<string>>? GetDataWithArgsFunc { get; set; }

  [Parameter]
  public Action<string, byte>? SendDataAction { get; set; }

  [Parameter]
  public Func<byte, Task<string>>? GetPresetsFunc { get; set; }

  [Parameter]
  public Action<string, byte>? SetPresetAction { get; set; }

  public abstract string GetJParams();

  public abstract string[] ValidateParams();

  public event Action<string>? OnUpdate;
  public void InvokeOnUpdate(string data) => OnUpdate?.Invoke(data);

  public event Action<string>? OnPresetUpdate;
  public void InvokeOnPresetUpdate(string data) => OnPresetUpdate?.Invoke(data);

  [Parameter]
  public Guid InstanceGUID { get; set; }

  [Parameter]
  public bool IsHistory { get; set; }

  public event Func<Task>? OnPluginInited;

  /// <summary>
  /// The wrappers call their delegate without a null check, so the host must set each delegate
  /// before the subclass uses the matching wrapper.
  /// </summary>
  protected async Task<string> GetData(int type)
  {
    return await GetDataFunc.Invoke(type);
  }

  protected async Task<string> GetDataWithArgs(int type, string args)
  {
    return await GetDataWithArgsFunc.Invoke(type, args);
  }

  protected void SendData(string data, byte dataType)
  {
    SendDataAction.Invoke(data, dataType);
  }

  protected async Task<string> GetPresets(byte type)
  {
    return await GetPresetsFunc.Invoke(type);
  }

  protected void SetPreset(string data, byte type)
  {
    SetPresetAction.Invoke(data, type);
  }

  protected override async Task OnInitializedAsync()
  {
    await base.OnInitializedAsync();
    // Raised after base initialization so that listeners learn the plugin component is ready. The
    // handler's task is started but not awaited here.
    OnPluginInited?.Invoke();
  }
}
