// Stand-in for the Owin and Microsoft.Owin packages (a sign-in service), which NuGet does not serve here.
// It holds only the members that the site calls; SignOut expires the cookie of each named
// authentication type, and nothing here signs anyone in.
using System;
using System.Web;

namespace Owin
{
    public interface IAppBuilder
    {
    }
}

namespace Microsoft.Owin
{
    public interface IAuthenticationManager
    {
        void SignOut(params string[] authenticationTypes);
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
    }

    public static class HttpContextExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            return new OwinContext(context);
        }

        private class OwinContext : IOwinContext, IAuthenticationManager
        {
            private readonly HttpContext context;

            public OwinContext(HttpContext context)
            {
                this.context = context;
            }

            public IAuthenticationManager Authentication => this;

            public void SignOut(params string[] authenticationTypes)
            {
                foreach (string type in authenticationTypes)
                    context.Response.Cookies.Set(new HttpCookie(".AspNet." + type) { Expires = DateTime.UtcNow.AddDays(-1) });
            }
        }
    }
}
