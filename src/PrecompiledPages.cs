/*
 * Registers, before the application starts, a virtual path factory that serves page paths from
 * page classes compiled into this assembly, matched by their type names. The Web Pages runtime
 * asks Exists for a path, and where it is true it gets the page through CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.WebPages;

[assembly: PreApplicationStartMethod(typeof(ASP.PrecompiledPages), "Start")]

namespace ASP {
    // Hands the precompiled page classes to the Web Pages runtime: ~/X.cshtml is answered by ASP._Page_X_cshtml.
    public class PrecompiledPages : IVirtualPathFactory {
        /// <summary>
        /// The name is cut by 6 characters in front and 13 in all, the lengths of _Page_ and _Page_
        /// plus _cshtml, so _Page_Reports_cshtml gives the key ~/Reports.cshtml.
        /// </summary>
        private static readonly Dictionary<string, Type> Pages = typeof(PrecompiledPages).Assembly.GetTypes()
            .Where(t => t.Namespace == "ASP" && t.Name.StartsWith("_Page_") && t.Name.EndsWith("_cshtml"))
            .ToDictionary(t => "~/" + t.Name.Substring(6, t.Name.Length - 13) + ".cshtml");

        public static void Start() {
            VirtualPathFactoryManager.RegisterVirtualPathFactory(new PrecompiledPages());
        }

        public bool Exists(string virtualPath) {
            return Pages.ContainsKey(virtualPath);
        }

        public object CreateInstance(string virtualPath) {
            // This expects a path for which Exists was true; any other path makes the dictionary
            // indexer throw KeyNotFoundException.
            return Activator.CreateInstance(Pages[virtualPath]);
        }
    }
}
