using System.Web.UI;

/// <summary>
/// The header of a page opened as a popup: the page's title.
/// </summary>
public partial class UserControls_PopupHeader : UserControl
{
}
