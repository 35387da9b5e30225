using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// The page menu of a mobile browser: the links of a menu group, from Web.config's PAGEMENU_group setting ("caption|url;...").
/// </summary>
public partial class PageMenuMUC : UserControl
{
    protected PlaceHolder phMenu;

    public void CreatePageMenu(string strMenuGroup)
    {
        string strMenu = ConfigurationManager.AppSettings["PAGEMENU_" + strMenuGroup] ?? string.Empty;
        foreach (string strItem in strMenu.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] strParts = strItem.Split('|');
            HyperLink lnkPage = new HyperLink();
            lnkPage.Text = strParts[0];
            lnkPage.NavigateUrl = "~/" + strParts[1];
            phMenu.Controls.Add(lnkPage);
        }
    }
}
