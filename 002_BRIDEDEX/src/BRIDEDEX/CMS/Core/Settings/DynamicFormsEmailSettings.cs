/*
 * Holds the SMTP settings for dynamic forms, read once from an element's attributes in the
 * constructor. The element itself is kept, so MailStart and MailEnd read its child elements again
 * on every access. With a null element, every property keeps its default and both mail texts are
 * empty.
 */
using System;
using BRIDEDEX.CMS.Core.Security;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
    public class DynamicFormsEmailSettings
    {
        /// <summary>
        /// Kept for the MailStart and MailEnd getters; it is null when the object was built from no
        /// element.
        /// </summary>
        private XElement Xml;

        public string Host { get; set; }
        public int Port { get; set; }
        public string SmtpLogin { get; set; }
        public string SmtpPassword { get; set; }
        public string Email { get; set; }

        public string MailStart 
        { 
            get 
            {
                // Gives the inner XML of the MailStart child, or an empty string when the element
                // or that child is absent.
                if (Xml.IsNotNull())
                {
                    XElement xeMailStart = Xml.Element("MailStart"); 
                    if (xeMailStart.IsNotNull())
                    {
                        return xeMailStart.InnerXml();
                    }
                }
                return string.Empty;
            } 
        }//prop

        public string MailEnd 
        { 
            get
            {
                if (Xml.IsNotNull())
                {
                    XElement xeMailEnd = Xml.Element("MailEnd"); 
                    if (xeMailEnd.IsNotNull())
                    {
                        return xeMailEnd.InnerXml();
                    }
                }
                return string.Empty;
            } 
        }//prop

        private DynamicFormsEmailSettings() { }//cctor

        public DynamicFormsEmailSettings(XElement xml)
            : this()
        {
            this.Xml = xml;
            if (xml.IsNotNull())
            {
                this.Host = xml.Attribute("Host").Value();
                this.Port = xml.Attribute("Port").Value().ToInt();
                this.SmtpLogin = xml.Attribute("SmtpLogin").Value();
                this.SmtpPassword = Crypto.Decrypt(xml.Attribute("SmtpPassword").Value(), "<SMTP_PASSWORD_KEY>");
                this.Email = xml.Attribute("Email").Value(this.SmtpLogin);
            }
        }//cctor
    }//eoc
}//eons
