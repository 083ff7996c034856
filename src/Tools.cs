using System.Collections.Generic;
using System.Text;
using System.Web;

namespace BrabeFen
{
    public static class Tools
    {
        // HTML of a form that posts the fields, HTML-encoded, to url and submits itself when the
        // page loads.
        public static string pubFunPreparePOSTForm(string url, Dictionary<string, string> postData)
        {
            StringBuilder form = new StringBuilder("<form id=\"frmPostToGateway\" method=\"post\" action=\"" + HttpUtility.HtmlEncode(url) + "\">");
            foreach (KeyValuePair<string, string> field in postData)
                form.Append("<input type=\"hidden\" name=\"" + HttpUtility.HtmlEncode(field.Key) + "\" value=\"" + HttpUtility.HtmlEncode(field.Value) + "\" />");
            form.Append("</form><script>window.onload = function () { document.getElementById('frmPostToGateway').submit(); };</script>");
            return form.ToString();
        }
    }
}
