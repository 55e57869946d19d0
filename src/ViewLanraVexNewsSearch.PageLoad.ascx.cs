/*
 * Points the reset hyperlink at the results tab on the first, non-postback load of a visible
 * search module whose settings enable the reset button; the get/set pair wraps the shared
 * controlLocator field.
 */
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework;
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.Library;
using EvriRen.Modules.LanraVexNews.Library.Core;

namespace EvriRen.Modules.LanraVexNews.Search
{
    public partial class ViewLanraVexNewsSearch : NewsBase, IActionable
    {
        private ControlLocator GetControlLocator()
        {
            return controlLocator;
        }

        private void SetControlLocator(ControlLocator value)
        {
            controlLocator = value;
        }

        #region #### Events ####

        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            // The null check comes first, so ResetButtonVisible is never read from null settings;
            // on postbacks the link keeps its earlier URL.
            if (GetSearchSettings() != null && isModuleVisible == true && IsPostBack == false && GetSearchSettings().ResetButtonVisible == true)
            {
                // The ID carries the module ID, e.g. 412 gives "btnReset412"; a missing control
                // yields null, and a control that is not a HyperLink makes the cast throw.
                HyperLink _hypLink = (HyperLink)phCustomFields.FindControl("btnReset" + ModuleId);
                if (_hypLink != null)
                {
                    _hypLink.NavigateUrl = Globals.NavigateURL(resultsTabId, "", new string[] { "" });
                }
            }

        }
        #endregion
    }
}
