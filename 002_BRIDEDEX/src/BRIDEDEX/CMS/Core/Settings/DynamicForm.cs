/*
 * Builds a form description from an XML element: the Name, Label and Description attributes become
 * properties, each an empty string when absent, and matching children become items that receive
 * this form as their owner. A null element leaves an empty, unnamed form.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BRIDEDEX.CMS.Core.Settings
{
    public class DynamicForm : List<DynamicFormItem>
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        private DynamicForm()
        { }

        public DynamicForm(XElement xml)
            : this()
        {         
            if (xml.IsNotNull())
            {
                Name = xml.Attribute("Name").Value();
                Label = xml.Attribute("Label").Value();
                Description = xml.Attribute("Description").Value();


                // Matches on local name only, so items in any namespace are taken, in document
                // order; other children are skipped.
                var items = xml.Elements().Where(x => x.Name.LocalName == "DynamicFormItem");               
                foreach(var item in items)
                {
                    Add(new DynamicFormItem(this, item));
                }
            }
        }
    }
}
