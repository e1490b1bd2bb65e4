/*
 * Gives SignalR the value of the connection user's "userid" claim as its user id, or null when
 * there is no user or no such claim.
 */
using Microsoft.AspNetCore.SignalR;

namespace TordeTra.Shell.Server.Services;

public class IdBasedUserIdProvider : IUserIdProvider
{
    public string? GetUserId(HubConnectionContext connection)
    {
        var userId = connection.User?.FindFirst("userid")?.Value;
        return userId;
    }
}
