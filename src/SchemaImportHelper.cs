/*
 * Resolves file URIs to streams embedded in the given assembly rather than to files on disk. Only
 * the URI's file name is used, and non-file URIs, missing resources and lookup errors all give
 * null.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;

namespace AldaLia.XarViewer
{
    class SchemaImportHelper : XmlUrlResolver
    {
        private const string ResourceNamespace = "AldaLia.XarViewer";
        private Assembly resourceAssembly = null;

        public SchemaImportHelper(Assembly resourceAssembly)
        {
            if (resourceAssembly == null)
                throw new ArgumentNullException("resourceAssembly must not be null");
            this.resourceAssembly = resourceAssembly;
        }

        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            if (absoluteUri.IsFile)
            {
                // Directory parts are dropped, so a URI ending in /x/a.xsd looks up the resource
                // AldaLia.XarViewer.a.xsd.
                string filename = Path.GetFileName(absoluteUri.AbsolutePath);
                try
                {
                    return resourceAssembly.GetManifestResourceStream(string.Format("{0}.{1}", ResourceNamespace, filename));
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }
    }
}
