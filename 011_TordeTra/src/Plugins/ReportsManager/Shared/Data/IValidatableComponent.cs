/*
 * Contract for components that can validate themselves and return a string result.
 */
namespace TordeTra.Plugins.ReportsManager.Shared.Data
{
    public interface IValidatableComponent
    {
        string Validate();
    }
}
