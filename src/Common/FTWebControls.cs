/*
 * Subclasses ASP.NET's Button, Label and Literal, adding no members.
 */
using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebButton : Button
    {
    }

    public class FTWebLabel : Label
    {
    }

    public class FTWebLiteral : Literal
    {
    }
}
