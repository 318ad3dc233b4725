using System;
using System.Collections.Generic;

using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;

namespace System.Web.Utilities
{
    /// <summary>
    /// Utility class for ASP.NET resource files.
    /// </summary>
    public class ResourceHelper
    {
        private static Dictionary<string, string> s_ResMgrPool = new Dictionary<string, string>();
        private static Dictionary<string, string> s_ResNsPool = new Dictionary<string, string>();

        /// <summary>
        /// Gets the resource namespace.
        /// </summary>
        /// <returns>The resource namespace.</returns>
        public static string GetResourceNamespace()
        {
            return GetResourceNamespace(Assembly.GetExecutingAssembly(), true);
        }

        /// <summary>
        /// Gets the resource namespace.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="isGlobalResource">if set to <c>true</c> [is global resource].</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static string GetResourceNamespace(Assembly assembly, bool isGlobalResource)
        {
            if (s_ResMgrPool.ContainsKey(assembly.GetName().Name) && String.IsNullOrEmpty(s_ResNsPool[assembly.GetName().Name]))
            {
                return s_ResNsPool[assembly.GetName().Name];
            }
            else if (s_ResNsPool.ContainsKey(assembly.GetName().Name))
            {
                s_ResNsPool.Remove(assembly.GetName().Name);
            }
                
            string resourceNamespace = String.Empty;
            string[] resourceNames = assembly.GetManifestResourceNames();
            
            if (resourceNames.Length == 0)
            {
                throw new MissingManifestResourceException("The are no embeded resources in " + assembly.FullName +".");
            }

            string[] levels = resourceNames[0].Split('.');

            for (int i = 0; i < levels.Length; i++)
            {
                string currentLevel = levels[i];
                bool increase = true;

                //Now test all resource names to find out whether they all contain this one
                for (int ii = 0; ii < resourceNames.Length; ii++)
                {
                    try
                    {
                        if (currentLevel != resourceNames[ii].Split('.')[i])
                        {
                            increase = false;
                            break;
                        }
                    }
                    catch
                    {
                        increase = false;
                        break;
                    }
                }

                //All resource names contain this 'level' -> increase this resource namespace
                if (!increase)
                {
                    break;
                }

                resourceNamespace += currentLevel + ".";
            }

            s_ResNsPool[assembly.GetName().Name + isGlobalResource] = resourceNamespace;

            return resourceNamespace;
        }
    }
}
