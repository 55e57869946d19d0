/*
 * Finds the Web Forms input control that a form-field descriptor refers to, then either returns
 * its client id or tags it with a validator reference. Both methods decide the control type from
 * the runtime type of the descriptor's data. They then look the control up in the shared container
 * by the descriptor's input id and cast it to that same type. They handle the same five types:
 * TextBox, RadioButtonList, CheckBoxList, CheckBox and ListBox. Any other type, or a failed
 * lookup, gives an empty id or changes nothing.
 */
using EvriRen.Modules.LanraVexNews.Library.Core;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Script.Serialization;
using EvriRen.Modules.LanraVexNews.CustomFields;


namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {



        private partial class ControlLocator
        {
            /// <summary>
            /// Picks the cast from the runtime type of the descriptor's data, then looks the
            /// control up in the container by the descriptor's input id. The type check and the
            /// control found must agree: if the named control is of another type, the cast gives
            /// null and nothing is returned for it. A RadioButton is a CheckBox subclass, so it
            /// takes the CheckBox branch.
            /// </summary>
            private string GetFieldClientId(ControlDescriptor ctx)
            {
                // The data object only picks the branch; the id returned always comes from the
                // control found in the container.
                if (ctx.GetData() is System.Web.UI.WebControls.TextBox)
                {
                    // FindControl searches only within the container's naming scope, so an input
                    // nested in another naming container is not found and the method falls through
                    // to the empty result.
                    var textbox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.TextBox;
                    if (textbox != null)
                        return textbox.ClientID;
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.RadioButtonList)
                {
                    var radioButtonList = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.RadioButtonList;
                    if (radioButtonList != null)
                        return radioButtonList.ClientID;
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.CheckBoxList)
                {
                    // CheckBoxList derives from ListControl, not CheckBox, so this branch and the
                    // CheckBox branch never compete for the same data.
                    var checkBoxList = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.CheckBoxList;
                    if (checkBoxList != null)
                        return checkBoxList.ClientID;
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.CheckBox)
                {
                    var checkBox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.CheckBox;
                    if (checkBox != null)
                        return checkBox.ClientID;
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.ListBox)
                {
                    var listbox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.ListBox;
                    if (listbox != null)
                        return listbox.ClientID;
                }
                // Reached when no branch matched or the cast gave null. For example, a descriptor
                // whose data is a DropDownList skips every branch and gets string.Empty.
                return string.Empty;
            }

            /// <summary>
            /// Uses the same type dispatch and lookup as GetFieldClientId, but writes value into
            /// the control's RelatedValidator attribute, which is rendered with the control's
            /// markup. When no control matches, the method returns without changing anything or
            /// raising an error.
            /// </summary>
            private void SetFieldAttribute(ControlDescriptor ctx, string value, System.Web.UI.WebControls.Label lblValidator = null)
            {
                if (ctx.GetData() is System.Web.UI.WebControls.TextBox)
                {
                    // Attributes.Add sets the attribute by key, so a second call for the same
                    // control replaces the earlier validator reference rather than adding another.
                    var textbox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.TextBox;
                    if (textbox != null)
                        textbox.Attributes.Add("RelatedValidator", value);
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.RadioButtonList)
                {
                    var radioButtonList = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.RadioButtonList;
                    if (radioButtonList != null)
                        radioButtonList.Attributes.Add("RelatedValidator", value);
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.CheckBoxList)
                {
                    var checkBoxList = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.CheckBoxList;
                    if (checkBoxList != null)
                        checkBoxList.Attributes.Add("RelatedValidator", value);
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.CheckBox)
                {
                    var checkBox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.CheckBox;
                    if (checkBox != null)
                        checkBox.Attributes.Add("RelatedValidator", value);
                }
                else if (ctx.GetData() is System.Web.UI.WebControls.ListBox)
                {
                    var listbox = container.FindControl(ctx.GetInputId()) as System.Web.UI.WebControls.ListBox;
                    if (listbox != null)
                        listbox.Attributes.Add("RelatedValidator", value);
                }
            }

        }
    }
}
