/*
 * Reads and writes membership records kept in App_Data/Users.xml under the site root, as extension
 * methods on the XML membership provider and on MembershipUser. Every call loads the whole file
 * and finds the record whose UserName matches after trimming and lowercasing both sides; changes
 * save the whole tree back. The synchronized methods here are static, so they lock on the same
 * class type and run one at a time within one process. Each needs a current HTTP request to map
 * the path.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Xml.Linq;
using BRIDEDEX.CMS.Core.Security.Membership;
using BRIDEDEX.CMS.Core.Security;

namespace System.Web.Security
{
    /// <summary>
    /// Each method runs alone, so a request that reads or changes Users.xml does not meet another
    /// one's half-written file or overwrite its changes.
    /// </summary>
    internal static class MembershipProviderExtension
    {

        /// <summary>
        /// Returns null when the file or the user is missing, and an empty string when the record
        /// has no Password text; records are found among all descendants named User.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static string GetEncryptedPassword(this XmlMembershipProvider provider, string userName)
        {
            string path = HttpContext.Current.Server.MapPath("~/App_Data/Users.xml");
            if (path.FileExists())
            {
                XElement xml = XElement.Load(path);
                var user = xml.Descendants().Where(x => x.Name.LocalName == "User" && x.Element("UserName").Value().Trim().ToLower() == userName.Trim().ToLower()).FirstOrDefault();
                if (user.IsNotNull())
                {
                    return user.Element("Password").Value();
                }
            }
            return null;
        }

        /// <summary>
        /// Stores newPassword exactly as given and returns true only when a matching record existed
        /// and the file was saved; a missing file is not created here.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static bool SetEncryptedPassword(this XmlMembershipProvider provider, string userName, string newPassword)
        {            
            string path = HttpContext.Current.Server.MapPath("~/App_Data/Users.xml");
            if (path.FileExists())
            {
                XElement xml = XElement.Load(path);
                var user = xml.Descendants().Where(x => x.Name.LocalName == "User" && x.Element("UserName").Value().Trim().ToLower() == userName.Trim().ToLower()).FirstOrDefault();
                if (user.IsNotNull())
                {
                    user.Element("Password").Value = newPassword;
                    xml.Save(path);
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Searches only direct children of the root, matching any element whose UserName child
        /// equals the user's name; nothing happens for a null user, a missing file or no match.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void DeleteUser(this MembershipUser user)
        {
            if (user.IsNotNull())
            {
                string path = HttpContext.Current.Server.MapPath("~/App_Data/Users.xml");             
                if (path.FileExists())
                {
                    XElement xml = XElement.Load(path);
                    var u = xml.Elements().Where(x => x.Element("UserName").Value().Trim().ToLower() == user.UserName.Trim().ToLower()).FirstOrDefault();
                    if (u.IsNotNull())
                    {
                        u.Remove();
                        xml.Save(path);
                    }                                                          
                }                              
            }
        }

        /// <summary>
        /// Not synchronized itself, but it only forwards to the synchronized overload with no
        /// password, which is enough to update an existing record and throws for a new one.
        /// </summary>
        public static void SaveUser(this MembershipUser user)
        {
            SaveUser(user, null);           
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void SaveUser(this MembershipUser user, string password)
        {
            if (user.IsNotNull())
            {                                    
                string path = HttpContext.Current.Server.MapPath("~/App_Data/Users.xml");
                
                XElement xml = null;
                // The new root exists only in memory until the save at the end writes the file.
                if (!path.FileExists())
                {
                    xml = new XElement("Users");
                }
                else
                {
                    xml = XElement.Load(path);
                }
                
                XElement u = xml.Elements().Where(x => x.Element("UserName").Value().Trim().ToLower() == user.UserName.Trim().ToLower()).FirstOrDefault();                             
                if (u.IsNull())
                {
                    // A new record needs a password; otherwise an Exception is thrown before
                    // anything is written.
                    if (password.IsNullOrEmpty())
                    {
                        throw new Exception("Password is empty!");
                    }

                    // Dates are kept as culture-dependent short date strings, so times of day are
                    // dropped.
                    u = new XElement("User", 
                        new XElement("UserName", user.UserName.Value()), 
                        new XElement("Email", user.Email.Value()), 
                        new XElement("PasswordQuestion", user.PasswordQuestion.Value()), 
                        new XElement("Comment", user.Comment.Value()), 
                        new XElement("IsApproved", user.IsApproved), 
                        new XElement("IsLockedOut", user.IsLockedOut), 
                        new XElement("CreationDate", user.CreationDate.ToShortDateString()), 
                        new XElement("LastLoginDate", user.LastLoginDate.ToShortDateString()), 
                        new XElement("LastActivityDate", user.LastActivityDate.ToShortDateString()), 
                        new XElement("LastPasswordChangedDate", user.LastPasswordChangedDate.ToShortDateString()), 
                        new XElement("LastLockoutDate", user.LastLockoutDate.ToShortDateString()), 
                        new XElement("Password", password));                    
                    xml.Add(u);                 
                }
                else
                {
                    // Updates assume the record already has each of these child elements; a
                    // missing one throws. UserName, CreationDate and Password stay as stored, so
                    // the password argument is ignored on this path.
                    u.Element("Email").Value = user.Email.Value();
                    u.Element("PasswordQuestion").Value = user.PasswordQuestion.Value();
                    u.Element("Comment").Value = user.Comment.Value();
                    u.Element("IsApproved").Value = user.IsApproved.ToString();
                    u.Element("IsLockedOut").Value = user.IsLockedOut.ToString();                    
                    u.Element("LastLoginDate").Value = user.LastLoginDate.ToShortDateString();
                    u.Element("LastActivityDate").Value = user.LastActivityDate.ToShortDateString();
                    u.Element("LastPasswordChangedDate").Value = user.LastPasswordChangedDate.ToShortDateString();
                    u.Element("LastLockoutDate").Value = user.LastLockoutDate.ToShortDateString();                                        
                }

                xml.Save(path);
            }
        }
    }
}
