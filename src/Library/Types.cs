namespace EvriRen.Modules.LanraVexNews
{
    /// <summary>The control type of a custom field (CustomFields.ControlTypeID).</summary>
    public enum CFControlType
    {
        Text = 1,
        TextArea = 2,
        NumberRange = 3,
        DecimalRange = 4,
        MoneyRange = 5,
        Email = 6,
        URL = 7,
        Html = 8,
        Date = 9,
        Time = 10,
        DateTime = 11,
        CheckBox = 12,
        Flag = 13,
        MultipleChoice = 14,
        MultipleChoiceMultipleChoices = 15,
        Author = 16,
        User = 17,
        UserExtendedProperty = 18,
        Country = 19,
        DropDownList = 20,
        RadioButtonList = 21,
        DropDownMulti = 22,
        CheckBoxList = 23
    }

    /// <summary>The mode of a search module (SearchSettings.SearchType).</summary>
    public enum SearchType
    {
        /// <summary>A text search box.</summary>
        Simple = 0,

        /// <summary>A letter bar.</summary>
        Filter = 1,

        /// <summary>A custom-field search.</summary>
        Advanced = 2
    }

    /// <summary>When a search module shows (SearchSettings.Visibility).</summary>
    public enum Visibility
    {
        Always = 0,
        DetailsOnly = 1,
        HideOnDetails = 2
    }

    /// <summary>How the search words match (SearchSettings.SearchWay).</summary>
    public static class SearchWay
    {
        public const string StartsWith = "StartsWith";
        public const string EndsWith = "EndsWith";
        public const string Contains = "Contains";
    }

    /// <summary>The articles under one first letter.</summary>
    public class SearchLetter
    {
        public string StartsWith { get; set; }
        public int StartTagCount { get; set; }
        public int Count { get; set; }
    }
}
