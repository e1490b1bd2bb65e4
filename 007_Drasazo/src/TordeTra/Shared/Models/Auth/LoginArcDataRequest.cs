/*
 * Login request model that carries the password as a list of string segments.
 */
namespace TordeTra.Shared.Models.Auth
{
    public class LoginArcDataRequest
    {
        public Guid UserId { get; set; } = Guid.Empty;
        public string Fullname { get; set; } = "";
        public List<string> SegmentedPassword { get; set; } = new List<string>();
    }
} // TordeTra.Shared.Models.Auth
