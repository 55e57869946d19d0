using System.Collections.Generic;
using System.Xml.Linq;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    /// <summary>How a field with elements shows them (CustomFields.MultiElementSearchViewType).</summary>
    public enum MultiElementSearchViewType
    {
        RadioButtons = 0,
        DropDownList = 1,
        MultipleChoicesListBox = 2,
        Collapsed = 3,
        CheckboxListNoExpand = 4
    }

    /// <summary>A custom field of a news module (table CustomFields).</summary>
    public class CustomFieldInfo
    {
        public int CustomFieldID { get; set; }
        public int ControlTypeID { get; set; }
        public string Token { get; set; }
        public bool ShowLabel { get; set; }
        public string LabelValue { get; set; }
        public string LabelHelp { get; set; }
        public bool IsParent { get; set; }
        public bool IsChilde { get; set; }

        /// <summary>The parent field ids, each followed by ";".</summary>
        public string ParentList { get; set; }

        /// <summary>The first parent field, 0 for none.</summary>
        public int ParentCustomFieldID { get; set; }
        public MultiElementSearchViewType MultiElementSearchViewType { get; set; }
        public bool ValidationFocusOnError { get; set; }

        /// <summary>The slider range of a range field, or null.</summary>
        public CustomFieldRange RangeSource { get; set; }

        /// <summary>The field's options, or null.</summary>
        public XDocument Options { get; set; }

        /// <summary>The field's elements in a culture ("" for all).</summary>
        public List<CFMultiElementInfo> Elements(string cultureCode)
        {
            return CustomFieldsDB.GetElements("e.CustomFieldID = @field", cultureCode, "@field", CustomFieldID);
        }

        public List<CFMultiElementInfo> MultiControlElements_SingleValue(string cultureCode)
        {
            return Elements(cultureCode);
        }

        public List<CFMultiElementInfo> MultiControlElements_MultiValue(string cultureCode)
        {
            return Elements(cultureCode);
        }

        /// <summary>The field's elements that belong to the parent element.</summary>
        public List<CFMultiElementInfo> MultiControlChildeElements(int parentValue, string cultureCode)
        {
            return MultiControlChildeElements(parentValue.ToString(), cultureCode);
        }

        /// <summary>The field's elements that belong to any of the parent elements ("5;9;").</summary>
        public List<CFMultiElementInfo> MultiControlChildeElements(string parentValues, string cultureCode)
        {
            List<object> parameters = new List<object> { "@field", CustomFieldID };
            string inList = CustomFieldsDB.InList(parentValues, parameters);
            return CustomFieldsDB.GetElements("e.CustomFieldID = @field AND e.ParentElementID IN (" + inList + ")", cultureCode, parameters.ToArray());
        }

        public List<CFMultiElementInfo> MultiControlElements_MultiParents_MultiValue(string parentValues, string cultureCode)
        {
            return MultiControlChildeElements(parentValues, cultureCode);
        }

        /// <summary>The field's elements that belong to those elements of the parent field.</summary>
        public List<CFMultiElementInfo> MultiControlElementsByParent(int parentCFID, string elementIDs, string cultureCode)
        {
            List<object> parameters = new List<object> { "@field", CustomFieldID, "@parent", parentCFID };
            string inList = CustomFieldsDB.InList(elementIDs, parameters);
            return CustomFieldsDB.GetElements("e.CustomFieldID = @field AND e.ParentElementID IN (SELECT p.FieldElementID FROM CustomFieldElements p WHERE p.CustomFieldID = @parent AND p.FieldElementID IN (" + inList + "))", cultureCode, parameters.ToArray());
        }
    }

    /// <summary>The bounds, step and currency culture of a range field's slider.</summary>
    public class CustomFieldRange
    {
        public decimal Min { get; set; }
        public decimal Max { get; set; }
        public decimal Step { get; set; }
        public string Culture { get; set; }
    }

    /// <summary>An element (choice) of a custom field (table CustomFieldElements).</summary>
    public class CFMultiElementInfo
    {
        public int FieldElementID { get; set; }
        public int CustomFieldID { get; set; }
        public string Text { get; set; }
        public bool DefSelected { get; set; }
    }

    public class CustomFieldsFilter
    {
        /// <summary>The SQL expression that groups the articles.</summary>
        public string PartialSql { get; set; }
    }
}
