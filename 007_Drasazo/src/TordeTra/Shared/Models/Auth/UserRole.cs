/*
 * Lists two roles stored as a byte: Administrator = 0 and Operator = 1.
 */
namespace TordeTra.Shared.Models.Auth;

public enum UserRole : byte
{
    Administrator,
    Operator
}
