using System.Reflection;
using Bunit;
using MudBlazor;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shell.Client.Shared;
using Xunit;

namespace Client.Tests;

public partial class ClientTests
{
	IRenderedComponent<SystemWatcher> RenderIdleWatcher(string userId, UserRole role)
	{
		_server.Answer("SystemInfo/getAfkDelay", "1");
		_session.Items["accessToken"] = Jwt(userId, role);
		Render<MudPopoverProvider>();
		var cut = Render<SystemWatcher>();
		cut.WaitForAssertion(() => JSInterop.VerifyInvoke("OnPointerMoveEvent.Register"));
		// The watch counts whole minutes since the last pointer move: the last move is set two
		// minutes back instead of waiting.
		typeof(SystemWatcher).GetField("_lastMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)!
			.SetValue(cut.Instance, DateTime.Now.AddMinutes(-2));
		return cut;
	}

	[Fact]
	public void Idle_operator_gets_the_relogin_overlay()
	{
		var user = Guid.NewGuid();
		var cut = RenderIdleWatcher(user.ToString(), UserRole.Operator);
		cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".relogin .login-submit")), TimeSpan.FromSeconds(5));
		// The "afk" marker is stored after the overlay's Login takes the user, with no render after.
		Assert.True(SpinWait.SpinUntil(() => _session.Items.ContainsKey("afk"), 5000));
		Assert.Contains(_server.Requests, r => r.Path == "Auth/usersNames");
	}

	[Fact]
	public void Idle_admin_with_a_numeric_id_is_not_locked()
	{
		var cut = RenderIdleWatcher("1", UserRole.Administrator);
		Thread.Sleep(1500);
		Assert.Empty(cut.FindAll(".relogin .login-submit"));
		Assert.False(_session.Items.ContainsKey("afk"));
	}
}
