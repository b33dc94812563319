/*
 * Keeps membership users in a static in-memory list, loads it once from App_Data/Users.xml, and
 * answers the ASP.NET MembershipProvider calls against that list. Reads go through Users, which
 * loads the list on first use. Adding, removing or replacing a user goes through ChangeUsers,
 * which swaps in an edited copy, and the changed user is then passed to SaveUser. New passwords
 * are stored as salted PBKDF2 hashes, and CheckPassword also accepts the older unsalted SHA-256
 * form. ValidateUser passes each result to CountPasswordAttempt, which locks a user out by putting
 * a locked copy of that user into the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Security;
using System.Web.Hosting;

using System.Xml.Linq;
using System.Web;

namespace BRIDEDEX.CMS.Core.Security.Membership {
	public sealed class XmlMembershipProvider : MembershipProvider {
		const string PROVIDER_NAME = "XmlMembershipProvider";
		/// <summary>
		/// Returned by ApplicationName until a caller sets it; no other member here reads it.
		/// </summary>
		string m_ApplicationName = "BRIDEDEX.CMS";

		static readonly object m_UsersLock = new object();
		/// <summary>
		/// Static, so every instance of the provider shares one list; it is null until the first
		/// read of Users.
		/// </summary>
		static List<MembershipUser> m_Users = null;
		// Times of wrong passwords by lower-case user name, for the lockout.
		static readonly Dictionary<string, List<DateTime>> m_FailedPasswordAttempts = new Dictionary<string, List<DateTime>>();
		internal static List<MembershipUser> Users {
			get {
				// Other requests wait until the list is loaded whole.
				lock( m_UsersLock ) {
					// The empty list is assigned before LoadUsers runs. LoadUsers adds through
					// Users again on the same thread, and because the lock is re-entrant, the
					// nested call sees a non-null list and returns it instead of loading a second
					// time.
					if( m_Users.IsNull() ) {
						m_Users = new List<MembershipUser>();
						LoadUsers();
					}

					return m_Users;
				}
			}
		}

		/// <summary>
		/// Changes a copy of the list that then takes its place, so requests that go through the list meanwhile keep the one they have
		/// </summary>
		static void ChangeUsers(Action<List<MembershipUser>> change) {
			// Because this uses the same lock as Users, concurrent changes take turns and each one
			// copies the list left by the previous change.
			lock( m_UsersLock ) {
				var users = new List<MembershipUser>( Users );
				change( users );
				m_Users = users;
			}
		}

		public override string ApplicationName { get { return m_ApplicationName; } set { m_ApplicationName = value; } }

		public override bool EnablePasswordReset {
			get { return true; }
		}

		public override bool EnablePasswordRetrieval {
			get { return false; }
		}

		/// <summary>
		/// Read by CountPasswordAttempt: this many wrong passwords inside the window lock the user
		/// out.
		/// </summary>
		public override int MaxInvalidPasswordAttempts {
			get { return 5; }
		}

		public override int MinRequiredNonAlphanumericCharacters {
			get { return 0; }
		}

		/// <summary>
		/// Checked by CreateUser and ChangePassword, and used as the length of passwords made by
		/// ResetPassword.
		/// </summary>
		public override int MinRequiredPasswordLength {
			get { return 6; }
		}

		/// <summary>
		/// Counted in minutes, which is how CountPasswordAttempt uses it when it drops older wrong
		/// attempts.
		/// </summary>
		public override int PasswordAttemptWindow {
			get { return 10; }
		}

		public override MembershipPasswordFormat PasswordFormat {
			get { return MembershipPasswordFormat.Clear; }
		}

		public override string PasswordStrengthRegularExpression {
			get { return string.Empty; }
		}

		public override bool RequiresQuestionAndAnswer {
			get { return false; }
		}

		/// <summary>
		/// CreateUser checks this and rejects an e-mail address that another user already has.
		/// </summary>
		public override bool RequiresUniqueEmail {
			get { return true; }
		}

		/// <summary>
		/// Wczytanie uzytkowników z pliku do listy
		/// </summary>
		static void LoadUsers() {
			// Needs HttpContext.Current, so the first read of Users has to happen while a request
			// is being handled.
			string xmlPath = System.Web.HttpContext.Current.Server.MapPath( "~/App_Data/Users.xml" );

			// Without the file the list stays empty and is not loaded again, because m_Users is
			// already set.
			if( xmlPath.FileExists() == true ) {
				XElement xml = XElement.Load( xmlPath );

				// Each child of the root element is one user. Its UserName serves as both the name
				// and the provider key, and GetUser(object, bool) matches against that key.
				foreach(var element in xml.Elements()) {
					var user = new MembershipUser( PROVIDER_NAME,
					// Nazwa uzytkownika
													element.Element("UserName").Value(),

					// Klucz uzytkownika
													element.Element("UserName").Value(),

					// Adres e-mail
													element.Element("Email").Value(),

					// Pytanie i odpowiedź
													element.Element("PasswordQuestion").Value(),
													element.Element("Comment").Value(),
					// Status uzytkownika
													element.Element("IsApproved").Value().ToBool(),
													element.Element("IsLockedOut").Value().ToBool(),

					// Daty
													element.Element("CreationDate").Value().ToDateTime(),
													element.Element("LastLoginDate").Value().ToDateTime(),
													element.Element("LastActivityDate").Value().ToDateTime(),
													element.Element("LastPasswordChangedDate").Value().ToDateTime(),
													element.Element("LastLockoutDate").Value().ToDateTime() );

					// This goes through Users while its lock is held; the getter explains why this
					// does not start a second load.
					Users.Add( user );
				}
			}
		}

		/// <summary>
		/// Base64 of a random 16-byte salt followed by the password's PBKDF2 (HMAC-SHA256) hash
		/// </summary>
		private string Encrypt(string plainMessage) {
			// A fresh salt is made on each call, so saving the same password twice gives different
			// strings.
			byte[] salt = new byte[16];
			using (var random = System.Security.Cryptography.RandomNumberGenerator.Create()) {
				random.GetBytes(salt);
			}
			return this.Encrypt(plainMessage, salt);
		}

		private string Encrypt(string plainMessage, byte[] salt) {
			// Runs 10,000 PBKDF2 iterations and takes 32 bytes. The 16-byte salt plus the 32-byte
			// hash is 48 bytes, which Base64 writes as 64 characters.
			using (var pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(plainMessage, salt, 10000, System.Security.Cryptography.HashAlgorithmName.SHA256)) {
				return Convert.ToBase64String(salt.Concat(pbkdf2.GetBytes(32)).ToArray());
			}
		}

		/// <summary>
		/// The unsalted SHA-256 hash that passwords saved before the salt have in Users.xml
		/// </summary>
		private string EncryptUnsalted(string plainMessage) {
			// A 32-byte SHA-256 digest becomes 44 Base64 characters, including padding.
			byte[] data = Encoding.UTF8.GetBytes(plainMessage);

			using (System.Security.Cryptography.HashAlgorithm sha = new System.Security.Cryptography.SHA256Managed()) {
				sha.TransformFinalBlock(data, 0, data.Length);
				return Convert.ToBase64String(sha.Hash);
			}
		}

		private bool CheckPassword(string password, string encryptedPassword) {
			// A salted hash is 64 Base64 characters, an unsalted one 44.
			if (encryptedPassword.IsNotNull() && encryptedPassword.Length == 64) {
				// Decodes the stored string, reuses its first 16 bytes as the salt and recomputes
				// the whole string, so a match needs both salt and hash to agree. Any other
				// length, null included, falls through to the unsalted comparison.
				return this.Encrypt(password, encryptedPassword.Base64ToByteArray().Take(16).ToArray()) == encryptedPassword;
			}
			return this.EncryptUnsalted(password) == encryptedPassword;
		}

		public override bool ChangePassword(string username, string oldPassword, string newPassword) {
			// The new password must be non-empty, at least 6 characters long and different from
			// the old one; otherwise the method returns false without looking up the user.
			if (newPassword.IsNotNullOrEmpty() && newPassword.Length >= MinRequiredPasswordLength && oldPassword != newPassword) {
				var user = this.GetUser(username);
				// The old password is checked against a stored hash in either format, but the new
				// one is always saved salted.
				if (user.IsNotNull() && this.CheckPassword(oldPassword, this.GetEncryptedPassword(username))) {
					return this.SetEncryptedPassword(username, Encrypt(newPassword));
				}
			}

			return false;
		}

		public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer) {
			return false;
		}

		public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status) {
			var validatingPasswordArgs = new ValidatePasswordEventArgs(username, password, true);
			this.OnValidatingPassword(validatingPasswordArgs);
			// Checks run in this order, so a request that is wrong in several ways reports only
			// the first: password, user name, e-mail, duplicate name, duplicate e-mail.
			if (validatingPasswordArgs.Cancel || password.IsNullOrEmpty() || password.Length < MinRequiredPasswordLength) {
				status = MembershipCreateStatus.InvalidPassword;
				return null;
			}
			if (username.IsNullOrEmpty()) {
				status = MembershipCreateStatus.InvalidUserName;
				return null;
			}

			if (email.IsNullOrEmpty()) {
				status = MembershipCreateStatus.InvalidEmail;
				return null;
			}

			if (!email.Contains('@') || !email.Contains('.')) {
				status = MembershipCreateStatus.InvalidEmail;
				return null;
			}

			// Names are compared after lower-casing and trimming, so ' Admin' counts as a
			// duplicate of 'admin'.
			if (this.GetUser(username).IsNotNull()) {
				status = MembershipCreateStatus.DuplicateUserName;
				return null;
			}

			if (this.RequiresUniqueEmail && this.GetUserNameByEmail(email).IsNotNullOrEmpty()) {
				status = MembershipCreateStatus.DuplicateEmail;
				return null;
			}

			// The user name doubles as the provider key, and the dates not yet reached start at
			// DateTime.MinValue.
			var newUser = new MembershipUser(this.Name, username, username,
				email, passwordQuestion, string.Empty, isApproved,
				false, DateTime.Now, DateTime.MinValue, DateTime.MinValue, DateTime.Now, DateTime.MinValue);
			
			ChangeUsers(x => x.Add(newUser));
			newUser.SaveUser(Encrypt( password) );
			
			status = MembershipCreateStatus.Success;

			return newUser;
		}

		public override bool DeleteUser(string username, bool deleteAllRelatedData) {
			var user = this.GetUser(username);
			if (user.IsNotNull()) {
				// Returns true whenever the name matched; deleteAllRelatedData is not read.
				user.DeleteUser();
				ChangeUsers(x => x.Remove(user));
				return true;
			}

			return false;
		}

		public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords) {
			totalRecords = 0;

			var userCollection = new MembershipUserCollection();

			// Matches the whole address after lower-casing and trimming; no wildcard matching is
			// done.
			var users = Users.Where(x => x.Email.ToLower().Trim() == emailToMatch.ToLower().Trim());
			// Paging is zero-based: pageIndex 2 with pageSize 10 skips 20 matches and takes up to
			// 10. totalRecords counts all matches, not just the page.
			foreach (var user in users.Skip(pageIndex * pageSize).Take(pageSize)) {
				userCollection.Add(user);
			}
			totalRecords = users.Count();

			return userCollection;
		}

		public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) {
			totalRecords = 0;

			var userCollection = new MembershipUserCollection();

			// Uses the same exact, case-insensitive comparison and paging as FindUsersByEmail, but
			// on the user name.
			var users = Users.Where(x => x.UserName.ToLower().Trim() == usernameToMatch.ToLower().Trim());
			foreach (var user in users.Skip(pageIndex * pageSize).Take(pageSize)) {
				userCollection.Add(user);
			}
			totalRecords = users.Count();

			return userCollection;
		}

		public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords) {
			totalRecords = 0;

			var userCollection = new MembershipUserCollection();
			
			foreach(var user in Users.Skip(pageIndex * pageSize).Take(pageSize)) {
				userCollection.Add( user );
			}

			totalRecords = Users.Count();

			return userCollection;
		}

		public override int GetNumberOfUsersOnline() {
			// IsOnline depends on LastActivityDate, which GetUser updates when userIsOnline is
			// true.
			return Users.Where( x => x.IsOnline == true ).Count();
		}

		public override string GetPassword(string username, string answer) {
			// The answer is ignored; the method returns whatever GetEncryptedPassword gives for
			// the name.
			return this.GetEncryptedPassword(username);
		}

		public override MembershipUser GetUser(string username, bool userIsOnline) {
			var user = Users.Where(x => x.UserName.ToLower().Trim() == username.ToLower().Trim()).FirstOrDefault();
			if (user.IsNotNull()) {
				if (userIsOnline) {
					// This changes the shared object only; nothing here saves it.
					user.LastActivityDate = DateTime.Now;
				}
			}
			return user;
		}

		public override MembershipUser GetUser(object providerUserKey, bool userIsOnline) {
			// Keys are the user names, and object.Equals compares two strings by value, so an
			// equal string key finds the user.
			var user = Users.Where(x => object.Equals(x.ProviderUserKey, providerUserKey)).FirstOrDefault();
			if (user.IsNotNull()) {
				if (userIsOnline) {
					user.LastActivityDate = DateTime.Now;
				}
			}
			return user;
		}

		MembershipUser GetUser(string username) {
			// Serves as the case-insensitive, trimmed name lookup for the other members; a null
			// username throws on ToLower.
			return Users.Where(x => x.UserName.ToLower().Trim() == username.ToLower().Trim()).FirstOrDefault();
		}
		
		public override string GetUserNameByEmail(string email) {
			var user = Users.Where(x => x.Email.ToLower().Trim() == email.ToLower().Trim()).FirstOrDefault();
			if (user.IsNotNull()) {
				return user.UserName;
			}
			// Returns null rather than empty when no user has the address, which CreateUser's
			// IsNotNullOrEmpty test accounts for.
			return null;
		}

		public override string ResetPassword(string username, string answer) {
			var user = this.GetUser(username);
			if (user.IsNotNull()) {
				// The answer is not checked. A 6-character password with no required
				// non-alphanumeric characters is generated, its hash is stored, and the plain text
				// is returned.
				var newPassword = System.Web.Security.Membership.GeneratePassword(MinRequiredPasswordLength, MinRequiredNonAlphanumericCharacters);
				this.SetEncryptedPassword(username, Encrypt(newPassword));
				return newPassword;
			}

			return null;

		}

		public override bool UnlockUser(string userName) {
			// Unlocking passes the existing LastLockoutDate along, so only the lock flag changes.
			var user = this.GetUser(userName);
			if (user.IsNotNull()) {
				// MembershipUser.UnlockUser() calls back here, so the user is not unlocked through it.
				SetLockedOut(user, false, user.LastLockoutDate);
				return true;
			}

			return false;
		}

		/// <summary>
		/// IsLockedOut has no setter: a copy of the user with the new lock takes the user's place and is saved
		/// </summary>
		static void SetLockedOut(MembershipUser user, bool isLockedOut, DateTime lastLockoutDate) {
			var changedUser = new MembershipUser(user.ProviderName, user.UserName, user.ProviderUserKey,
				user.Email, user.PasswordQuestion, user.Comment, user.IsApproved,
				isLockedOut, user.CreationDate, user.LastLoginDate, user.LastActivityDate, user.LastPasswordChangedDate, lastLockoutDate);
			// The user must be in the current list, or IndexOf gives -1 and the indexer throws;
			// callers pass the object that GetUser returned.
			ChangeUsers(x => x[x.IndexOf(user)] = changedUser);
			changedUser.SaveUser();
		}

		/// <summary>
		/// Counts a wrong password of the user, or clears the count at a right one; MaxInvalidPasswordAttempts wrong ones
		/// within PasswordAttemptWindow minutes lock the user out
		/// </summary>
		void CountPasswordAttempt(MembershipUser user, bool isWrong) {
			lock( m_FailedPasswordAttempts ) {
				// Uses the same lower-cased, trimmed form as the name lookups, so names that
				// differ only in case share one count.
				string key = user.UserName.Trim().ToLower();
				var attempts = m_FailedPasswordAttempts.ContainsKey(key) ? m_FailedPasswordAttempts[key] : new List<DateTime>();
				// A right password removes every entry; a wrong one removes only entries older
				// than the window. For example, with wrong tries at 0, 3, 6 and 9 minutes and
				// another at 12, the one at 0 is dropped and 4 remain, so there is no lockout yet.
				attempts.RemoveAll(x => !isWrong || x < DateTime.Now.AddMinutes(-PasswordAttemptWindow));
				if (isWrong) {
					attempts.Add(DateTime.Now);
				}
				m_FailedPasswordAttempts[key] = attempts;
				if (attempts.Count >= MaxInvalidPasswordAttempts) {
					// Clearing the list restarts the count from zero, and SetLockedOut takes the
					// users lock while this dictionary is still locked.
					attempts.Clear();
					SetLockedOut(user, true, DateTime.Now);
				}
			}
		}

		public override void UpdateUser(MembershipUser user) {
			// The passed user goes to SaveUser as given, with no checks.
			user.SaveUser();
			return;
		}

		public override bool ValidateUser(string username, string password) {
			var user = GetUser(username);

			// Users not approved or locked out do not log in.
			if (user.IsNotNull() && user.IsApproved && !user.IsLockedOut) {
				// Only approved, unlocked users reach this point, so only their wrong tries are
				// counted.
				bool isRight = this.CheckPassword(password, user.GetPassword());
				// Counting happens before the method returns, so the fifth wrong try inside the
				// window locks the user, and a right try clears the count.
				this.CountPasswordAttempt(user, !isRight);
				if (isRight) {
					// Only a successful login updates and saves LastLoginDate.
					user.LastLoginDate = DateTime.Now;
					user.SaveUser();
					return true;
				}
			}

			return false;
		}
	}
}
