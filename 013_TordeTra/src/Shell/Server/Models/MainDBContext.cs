using TordeTra.Shared.Data.Entities;
using TordeTra.Shared.Models.Auth;
using TordeTra.Shared.Tools;

namespace TordeTra.Shell.Server.Models;

/// <summary>
/// Keeps users in an in-memory list, seeds two salted-hash accounts, and looks users up for login
/// and display names. CheckAnyUser and CreateDefaultUser take a static lock, and CreateDefaultUser
/// calls CreateUser while holding it.
/// </summary>
public class MainDBContext {
    private static object _ensureLocker = new();
    private static object _userLocker = new();

    public IEnumerable<UserData> Users => _users;

    internal bool CheckAnyUser() {
        lock(_userLocker) {
            return Users.Any();
        }
    }
    internal void CreateUser(UserData newUser) {
        // check and add default user (skip already added)
        if(Users.FirstOrDefault(x => x.Login == newUser.Login) == null) {
            _users.Add(newUser);
        }
    }

    internal void CreateDefaultUser() {
        // for tests purpose add user to db
        lock(_userLocker) {
            // create admin user
            string salt = Encrypt.GenerateSalt();
            UserData userDataAdm = new UserData() {
                Login = "admin",
                FirstName = "Ivan",
                LastName = "Ivanov",
                Password = Encrypt.PasswordSecretAlgorithm("123456", salt),
                Salt = salt
            };

            CreateUser(userDataAdm);

            // create backEnd user
            salt = Encrypt.GenerateSalt();
            UserData userDataBEn = new UserData() {
                Login = "backEnd",
                FirstName = "",
                LastName = "",
                Password = Encrypt.PasswordSecretAlgorithm(PlatformDrasazoEnvironment.Instance.WebBackEndsAuthPW, salt),
                Salt = salt
            };

            CreateUser(userDataBEn);
        }
    }

    internal UserData FindUser(LoginData login) {
        // Lookup ignores case, unlike the duplicate check in CreateUser.
        var user = Users.Where(user => user.Login.ToLower()==login.Login.ToLower()).FirstOrDefault();
        // An unknown login or a wrong password hash returns null.
        if(user?.Password!=Encrypt.PasswordSecretAlgorithm(login.Password, user?.Salt??"")) {
            return null;
        }
        return user;
    }

    internal string GetUserName(int id) {
        var user = Users.Where(user => user.Id == id).FirstOrDefault();
        if(user==null) { return null; }
        // The surname comes first, so LastName "Smith" with FirstName "Ann" gives "Smith Ann".
        return $"{user.LastName} {user.FirstName}";
    }

    private List<UserData> _users = [];
}
