// Stand-in for the Microsoft.AspNet.FriendlyUrls package, which NuGet does not serve here.
// It holds only the members that the site calls: extensionless URLs are routed to their .aspx
// pages (URLs that name an .aspx file are served as they are), the switch-view route records the
// visitor's chosen view in a cookie, and a page served in mobile view gets X.Mobile.Master in place
// of X.Master.
using System;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.Routing;
using System.Web.UI;
using Microsoft.AspNet.FriendlyUrls.Resolvers;

[assembly: PreApplicationStartMethod(typeof(Microsoft.AspNet.FriendlyUrls.ViewModule), "Register")]

namespace Microsoft.AspNet.FriendlyUrls
{
    public enum RedirectMode
    {
        Off
    }

    public class FriendlyUrlSettings
    {
        public RedirectMode AutoRedirectMode { get; set; }
    }

    public static class RouteCollectionExtensions
    {
        public static void EnableFriendlyUrls(this RouteCollection routes, FriendlyUrlSettings settings)
        {
            routes.Add("AspNet.FriendlyUrls.SwitchView", new Route("__FriendlyUrls_SwitchView/{view}", new RouteValueDictionary { { "__federatedAuth", true } }, new SwitchViewHandler()));
            routes.Add(new Route("{*path}", null, new RouteValueDictionary { { "path", new PageHandler() } }, new PageHandler()));
        }

        // Serves "~/{path}.aspx" for an extensionless path; "/" and "folder/" serve their Default.aspx.
        private class PageHandler : IRouteHandler, IRouteConstraint
        {
            private static string PagePath(object path)
            {
                string url = "~/" + path;
                return (url.EndsWith("/") ? url + "Default" : url) + ".aspx";
            }

            public bool Match(HttpContextBase httpContext, Route route, string parameterName, RouteValueDictionary values, RouteDirection routeDirection)
            {
                return routeDirection == RouteDirection.IncomingRequest && HostingEnvironment.VirtualPathProvider.FileExists(PagePath(values[parameterName]));
            }

            public IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return (IHttpHandler)BuildManager.CreateInstanceFromVirtualPath(PagePath(requestContext.RouteData.Values["path"]), typeof(Page));
            }
        }

        private class SwitchViewHandler : IRouteHandler, IHttpHandler
        {
            public bool IsReusable => true;

            public IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                return this;
            }

            public void ProcessRequest(HttpContext context)
            {
                string view = (string)context.Request.RequestContext.RouteData.Values["view"];
                context.Response.Cookies.Set(new HttpCookie(WebFormsFriendlyUrlResolver.ViewCookie, WebFormsFriendlyUrlResolver.IsMobileName(view) ? "Mobile" : "Desktop"));
                context.Response.Redirect(context.Request.QueryString["ReturnUrl"] ?? "~/", false);
            }
        }
    }

    // Swaps the master page of a page that is served in mobile view.
    public class ViewModule : IHttpModule
    {
        public static void Register()
        {
            HttpApplication.RegisterModule(typeof(ViewModule));
        }

        public void Init(HttpApplication application)
        {
            application.PreRequestHandlerExecute += (sender, e) =>
            {
                HttpContext context = application.Context;
                if (context.Handler is Page page && WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(context)))
                    page.PreInit += (s, a) => page.MasterPageFile = page.MasterPageFile?.Replace(".Master", ".Mobile.Master");
            };
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public static class WebFormsFriendlyUrlResolver
    {
        internal const string ViewCookie = "FriendlyUrls.View";

        // The switcher names a view by its label, in English or in Persian.
        internal static bool IsMobileName(string view)
        {
            return string.Equals(view, "Mobile", StringComparison.OrdinalIgnoreCase) || view == "موبایل";
        }

        public static bool IsMobileView(HttpContextBase httpContext)
        {
            HttpCookie cookie = httpContext.Request.Cookies[ViewCookie];
            return cookie != null ? cookie.Value == "Mobile" : httpContext.Request.Browser.IsMobileDevice;
        }
    }
}
