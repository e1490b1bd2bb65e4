/*
 * An immutable pairing of a front-end connection id with its user.
 */
namespace TordeTra.Shell.Server.Hubs.Models;

public record FEClientInfo(string ConnId, string UserId);
