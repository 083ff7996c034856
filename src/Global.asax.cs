/*
 * Registers the site's routes through RouteConfig once, when the application starts.
 */
using System;
using System.Web;
using System.Web.Routing;

namespace BrabeFen
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
