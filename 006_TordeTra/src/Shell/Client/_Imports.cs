/*
 * Collects the namespace imports shared by the client's Blazor components. It also declares an
 * _Imports class whose only member, Execute, has an empty body and does nothing.
 */
using System.Net.Http;
using System.Net.Http.Json;
using TordeTra.Shell.Client.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Charts;
using MudBlazor.Services;
using Blazored.LocalStorage;
using static System.Net.WebRequestMethods;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
namespace TordeTra.Shell.Client
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
