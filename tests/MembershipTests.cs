/*
 * Runs the configured Membership provider against an XML user file. A static constructor seeds the
 * file with two users before any test, and each test instance sets up a request first. The tests
 * create, validate, lock, unlock, reset, find, update and delete users through the Membership API,
 * then read the file directly to see what was saved. The file and the provider are shared by every
 * test in the class, so each test uses its own user names; reusing a name would return
 * DuplicateUserName.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web.Security;
using System.Xml.Linq;
using Xunit;

namespace BRIDEDEX.Tests
{
    public class MembershipTests
    {
        /// <summary>
        /// The user file the tests expect the provider to save to.
        /// </summary>
        static readonly string UsersFile = Site.Dir + "App_Data/Users.xml";

        /// <summary>
        /// Unsalted SHA-256 of the UTF-8 password, in Base64: the form the seeded users hold, and
        /// the form a new user's stored value must differ from.
        /// </summary>
        static string Hash(string password)
        {
            return Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password)));
        }

        /// <summary>
        /// Loads the file anew on each call, so the checks see what was saved; it gives null when
        /// the name is absent and throws if the name is stored twice.
        /// </summary>
        static XElement StoredUser(string name)
        {
            return XElement.Load(UsersFile).Elements("User").SingleOrDefault(x => x.Element("UserName").Value == name);
        }

        static MembershipTests()
        {
            // Users.xml as the site keeps it, written before the provider first reads it.
            Func<string, bool, XElement> user = (name, locked) => new XElement("User", new XElement("UserName", name),
                new XElement("Email", name + "@example.org"), new XElement("PasswordQuestion"), new XElement("Comment"),
                new XElement("IsApproved", true), new XElement("IsLockedOut", locked), new XElement("CreationDate", "2013-03-05"),
                new XElement("LastLoginDate", ""), new XElement("LastActivityDate", ""), new XElement("LastPasswordChangedDate", ""),
                new XElement("LastLockoutDate", ""), new XElement("Password", Hash("stored1")));
            // Saving replaces the whole file, so users left from an earlier run are dropped; both
            // seeded users have the password stored1, and the second one starts locked out.
            new XElement("Users", user("stored", false), user("locked", true)).Save(UsersFile);
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so Site.Request runs before every test.
        /// </summary>
        public MembershipTests()
        {
            Site.Request();
        }

        /// <summary>
        /// Creates an approved user with no question or answer and returns only the status.
        /// </summary>
        static MembershipCreateStatus Create(string name, string password, string email)
        {
            MembershipCreateStatus status;
            Membership.CreateUser(name, password, email, null, null, true, out status);
            return status;
        }

        [Fact]
        public void CreatedUserIsSavedHashedAndLogsIn()
        {
            Assert.Equal(MembershipCreateStatus.Success, Create("anna", "secret1", "anna@example.org"));
            Assert.Equal(MembershipCreateStatus.Success, Create("anna2", "secret1", "anna2@example.org"));

            // Salted: never the password's plain hash, and another for each user.
            Assert.NotEqual(Hash("secret1"), StoredUser("anna").Element("Password").Value);
            Assert.NotEqual(StoredUser("anna2").Element("Password").Value, StoredUser("anna").Element("Password").Value);
            Assert.Equal("anna@example.org", StoredUser("anna").Element("Email").Value);
            Assert.True(Membership.ValidateUser("anna", "secret1"));
            Assert.False(Membership.ValidateUser("anna", "wrong1"));
            Assert.False(Membership.ValidateUser("nobody", "secret1"));
            // A seeded user that holds the plain hash must still log in with its password.
            Assert.True(Membership.ValidateUser("stored", "stored1"));
        }

        [Fact]
        public void UsersNotApprovedOrLockedOutByFiveWrongPasswordsDoNotLogIn()
        {
            MembershipCreateStatus status;
            Membership.CreateUser("waiting", "secret1", "waiting@example.org", null, null, false, out status);
            Assert.False(Membership.ValidateUser("waiting", "secret1"));

            Create("tomek", "secret1", "tomek@example.org");
            for (int i = 0; i < 4; i++)
            {
                Assert.False(Membership.ValidateUser("tomek", "wrong1"));
            }
            // The right password clears the count.
            Assert.True(Membership.ValidateUser("tomek", "secret1"));
            // The fifth wrong password in a row locks the user out, both in memory and in the
            // file.
            for (int i = 0; i < 5; i++)
            {
                Assert.False(Membership.ValidateUser("tomek", "wrong1"));
            }
            Assert.True(Membership.GetUser("tomek").IsLockedOut);
            // The seed writes lower-case true and false through XElement, but after a lockout the
            // test expects True with a capital, as bool.ToString writes it.
            Assert.Equal("True", StoredUser("tomek").Element("IsLockedOut").Value);
            Assert.False(Membership.ValidateUser("tomek", "secret1"));

            Assert.True(Membership.Provider.UnlockUser("tomek"));
            Assert.True(Membership.ValidateUser("tomek", "secret1"));
        }

        [Fact]
        public void UsersCreatedByRequestsAtOnceAreAllKept()
        {
            // Twenty users are created from parallel threads, each with its own request set up;
            // every one must be found afterwards both in memory and in the file, so no save may
            // overwrite another.
            Parallel.For(0, 20, i =>
            {
                Site.Request();
                Assert.Equal(MembershipCreateStatus.Success, Create("many" + i, "secret1", "many" + i + "@example.org"));
            });

            for (int i = 0; i < 20; i++)
            {
                Assert.NotNull(Membership.GetUser("many" + i));
                Assert.NotNull(StoredUser("many" + i));
            }
        }

        [Fact]
        public void CreateUserRejectsEmptyOrDuplicateNamesAndBadOrDuplicateEmails()
        {
            Assert.Equal(MembershipCreateStatus.Success, Create("jan", "secret1", "jan@example.org"));
            Assert.Equal(MembershipCreateStatus.InvalidUserName, Create("", "secret1", "x@example.org"));
            Assert.Equal(MembershipCreateStatus.InvalidEmail, Create("ewa", "secret1", ""));
            // An address without @ and one whose domain has no dot are both refused.
            Assert.Equal(MembershipCreateStatus.InvalidEmail, Create("ewa", "secret1", "ewa.example.org"));
            Assert.Equal(MembershipCreateStatus.InvalidEmail, Create("ewa", "secret1", "ewa@example"));
            // Names and e-mails are compared without case, so the upper-cased name and the
            // upper-cased address of the first user both clash.
            Assert.Equal(MembershipCreateStatus.DuplicateUserName, Create("JAN", "secret1", "other@example.org"));
            Assert.Equal(MembershipCreateStatus.DuplicateEmail, Create("ewa", "secret1", "JAN@example.org"));
            Assert.Null(StoredUser("ewa"));
        }

        [Fact]
        public void ChangePasswordNeedsTheOldOneAndResetPasswordGivesOneThatLogsIn()
        {
            Create("piotr", "secret1", "piotr@example.org");
            MembershipUser user = Membership.GetUser("piotr");

            // Changing the password needs the current one; afterwards only the new password logs
            // in.
            Assert.False(user.ChangePassword("wrong1", "newpass1"));
            Assert.True(user.ChangePassword("secret1", "newpass1"));
            Assert.True(Membership.ValidateUser("piotr", "newpass1"));
            Assert.False(Membership.ValidateUser("piotr", "secret1"));

            // Reset ignores the null answer and returns a password that logs in; an unknown user
            // gives null.
            string reset = Membership.Provider.ResetPassword("piotr", null);
            Assert.True(Membership.ValidateUser("piotr", reset));
            Assert.Null(Membership.Provider.ResetPassword("nobody", null));
        }

        [Fact]
        public void UsersAreFoundByNameEmailAndKeyAndListed()
        {
            Create("marta", "secret1", "marta@example.org");
            int total;

            Assert.Equal("marta", Membership.FindUsersByName("MARTA").Cast<MembershipUser>().Single().UserName);
            Assert.Equal("marta", Membership.FindUsersByEmail("marta@example.org").Cast<MembershipUser>().Single().UserName);
            // Page 0 of size 100 holds every user here, since the class creates far fewer, so the
            // total equals the page's count.
            MembershipUserCollection all = Membership.Provider.GetAllUsers(0, 100, out total);
            Assert.Equal(all.Count, total);
            Assert.Contains("marta", all.Cast<MembershipUser>().Select(x => x.UserName));
            Assert.Contains("stored", all.Cast<MembershipUser>().Select(x => x.UserName));
            Assert.Equal("marta@example.org", Membership.GetUser("marta").Email);
            Assert.Equal("marta", Membership.GetUser((object)"marta").UserName);
            Assert.Null(Membership.GetUser("nobody"));
            Assert.Equal("marta", Membership.GetUserNameByEmail("MARTA@example.org"));
            Assert.Null(Membership.GetUserNameByEmail("nobody@example.org"));
            // Asking with userIsOnline true marks the user as active now; the seeded user with no
            // activity date counts as offline.
            Assert.True(Membership.GetUser("marta", true).IsOnline);
            Assert.False(Membership.GetUser("stored").IsOnline);
            Assert.Equal(all.Cast<MembershipUser>().Count(x => x.IsOnline), Membership.GetNumberOfUsersOnline());
        }

        [Fact]
        public void DeleteUpdateAndUnlockAreSaved()
        {
            Create("adam", "secret1", "adam@example.org");
            Create("olga", "secret1", "olga@example.org");

            // Deleting removes the user from memory and from the file; a second delete finds
            // nobody and returns false.
            Assert.True(Membership.DeleteUser("adam"));
            Assert.Null(Membership.GetUser("adam"));
            Assert.Null(StoredUser("adam"));
            Assert.False(Membership.DeleteUser("adam"));

            MembershipUser olga = Membership.GetUser("olga");
            olga.Email = "olga@example.com";
            olga.Comment = "VIP";
            Membership.UpdateUser(olga);
            Assert.Equal("olga@example.com", StoredUser("olga").Element("Email").Value);
            Assert.Equal("VIP", StoredUser("olga").Element("Comment").Value);

            MembershipUser locked = Membership.GetUser("locked");
            Assert.True(locked.IsLockedOut);
            // Unlocking changes the object, a fresh lookup and the file alike, and an unknown name
            // returns false.
            Assert.True(locked.UnlockUser());
            Assert.False(locked.IsLockedOut);
            Assert.False(Membership.GetUser("locked").IsLockedOut);
            Assert.Equal("False", StoredUser("locked").Element("IsLockedOut").Value);
            Assert.False(Membership.Provider.UnlockUser("nobody"));
        }
    }
}
