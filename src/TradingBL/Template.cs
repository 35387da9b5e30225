/*
 * Loads one report template while constructing, matching the user code, the template id and the
 * default and mobile flags against the templates table.
 */
using Npgsql;
using System.Data;

namespace FT.TradingBL
{
    /// <summary>
    /// A user's report template: the "|" separated ids and names of its columns.
    /// </summary>
    public class Template
    {
        public string AssignedColumns { get; private set; }
        public string AssignedColumnNames { get; private set; }

        public Template(string strConString, string strUserCode, int intTemplateId, bool blnIsDefault, bool blnIsMobile)
        {
            DataTable dtTemplate = DataAccess.GetDataTable(strConString,
                "SELECT assigned_columns, assigned_column_names FROM templates WHERE user_code = @user_code AND template_id = @template_id AND is_default = @is_default AND is_mobile = @is_mobile",
                new NpgsqlParameter("user_code", strUserCode), new NpgsqlParameter("template_id", intTemplateId),
                new NpgsqlParameter("is_default", blnIsDefault), new NpgsqlParameter("is_mobile", blnIsMobile));

            // The first matching row is used; with no match, or with null columns, both lists are
            // empty strings.
            AssignedColumns = dtTemplate.Rows.Count > 0 ? dtTemplate.Rows[0]["assigned_columns"].ToString() : string.Empty;
            AssignedColumnNames = dtTemplate.Rows.Count > 0 ? dtTemplate.Rows[0]["assigned_column_names"].ToString() : string.Empty;
        }
    }
}
