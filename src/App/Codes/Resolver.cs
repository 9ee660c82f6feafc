/*
 * Hooks the app domain's resource and assembly resolve events to load an assembly carried as a
 * manifest resource of the executing assembly. The static constructor registers both handlers,
 * then calls Assembly.Load with the derived resource name, which ResolveAssembly can answer by
 * reading that resource, decoding it and loading the bytes. ResolveResource then serves resource
 * requests from the loaded assembly. Initialize has an empty body, so calling it only forces the
 * static constructor to run.
 */
using System;
using System.IO;
using System.Reflection;

namespace App.Codes
{
    /// <summary>
    /// The constructor ignores its string argument; the attribute carries no data.
    /// </summary>
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
        }
    }

    internal class EmbeddedAssemblyLoader
    {
        private static readonly Assembly embeddedAssembly;

        static EmbeddedAssemblyLoader()
        {
            // Both handlers must be in place before the Load below, or the resolve request for the
            // resource name would reach no handler.
            AppDomain.CurrentDomain.ResourceResolve += ResolveResource;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

            var executingAssembly = Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);
            embeddedAssembly = Assembly.Load(resourceName);
        }

        internal static void Initialize()
        {
        }

        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var resourceName = GetResourceName(executingAssembly);
            // A prefix match, so any requested name starting with the resource name is served from
            // the same resource.
            if (args.Name.StartsWith(resourceName))
            {
                Stream resourceStream = executingAssembly.GetManifestResourceStream(resourceName);
                // The resource bytes go through ResourceDecoder with the fixed value 97 before
                // loading; changing that value changes what gets loaded.
                byte[] assemblyData = Common.ResourceDecoder.DecodeResourceSafely(97L, resourceStream);
                return Assembly.Load(assemblyData);
            }
            return null;
        }

        /// <summary>
        /// Keeps the simple name before the first comma of the full name and appends '&amp;'; for
        /// example "Foo, Culture=neutral" becomes "Foo&amp;".
        /// </summary>
        private static String GetResourceName(Assembly asm)
        {
            var betterName = asm.FullName;
            var comaPos = betterName.IndexOf(',');
            if (comaPos >= 0)
            {
                betterName = betterName.Substring(0, comaPos);
            }
            return betterName + '&';
        }

        private static Assembly ResolveResource(object sender, ResolveEventArgs args)
        {
            if (embeddedAssembly != null)
            {
                string requestedResourceName = args.Name;
                // Exact, case-sensitive comparison against the embedded assembly's resource names;
                // with no match the handler returns null.
                foreach (string resourceName in embeddedAssembly.GetManifestResourceNames())
                {
                    if (resourceName == requestedResourceName)
                    {
                        return embeddedAssembly;
                    }
                }
                return null;
            }
            // Only reached when embeddedAssembly is null, so this also returns null.
            return embeddedAssembly;
        }
    }
}
