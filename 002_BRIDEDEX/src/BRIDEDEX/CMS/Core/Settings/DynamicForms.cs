/*
 * Builds a list of DynamicForm objects from one settings element, with its language, SSL flag and
 * email settings. Through the private constructor, a null element leaves "en-US", UseSSL false and
 * EmailSettings null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
    public class DynamicForms : List<DynamicForm>
    {
        public string Language { get; private set; }
        public bool UseSSL { get; private set; }
        public DynamicFormsEmailSettings EmailSettings { get; set; }

        private DynamicForms() 
        {
            Language = "en-US";
        }//cctor

        public DynamicForms(XElement xml)
            : this()
        {
            if (xml.IsNotNull())
            {
                Language = xml.Attribute("Language").Value();
                UseSSL = xml.Attribute("UseSSL").Value("false").ToBool();
                EmailSettings = new DynamicFormsEmailSettings(xml.Element("DynamicFormsEmailSettings"));
                // Children are matched by local name only. The namespace is ignored, and children
                // with any other name are skipped.
                IEnumerable<XElement> xeForms = xml.Elements().Where(x => x.Name.LocalName == "DynamicForm");
                foreach (XElement xeForm in xeForms)
                {
                    this.Add(new DynamicForm(xeForm));
                }
            }
        }//cctor
    }//eoc
}//eons
