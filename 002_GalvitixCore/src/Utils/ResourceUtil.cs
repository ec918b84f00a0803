using System;
using System.Reflection;
using System.Resources;
using System.IO;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Utils
{
	/// <summary>
	/// Does some of the dirty work to load strings and resources
	/// from an assembly resource dictionary.  Most developers
	/// don't know how to do this properly, so we help them out
	/// with some wrappers like this.
	/// </summary>
	internal static class ResourceUtil
	{
		#region LoadResourceStream

		/// <summary>
		/// Load a resource stream (ie: an image or other binary data) from the
		/// current assembly.
		/// </summary>
		/// <param name="resId">The path to the stream (like an icon name, etc.)</param>
		/// <returns>A stream representing the resource.</returns>
		internal static Stream LoadResourceStream(string resId)
		{
			// Uses the assembly that holds ResourceUtil, not the caller's assembly.
			return LoadResourceStream(Assembly.GetAssembly(typeof(ResourceUtil)), resId);
		}

		/// <summary>
		/// Load a resource stream (ie: an image or other binary data).
		/// </summary>
		/// <param name="assembly">The assembly to look in for the resource.</param>
		/// <param name="resId">The path to the stream (like an icon name, etc.)</param>
		/// <returns>A stream representing the resource.</returns>
		public static Stream LoadResourceStream(Assembly assembly, string resId)
		{
			try
			{
				// WPF compiles resources into a "<module name>.g" table whose keys are lower-case
				// paths with forward slashes, so the name is normalized the same way, for example
				// "Images\Logo.PNG" becomes "images/logo.png".
				string resFullName = Path.GetFileNameWithoutExtension(assembly.ManifestModule.Name) + ".g";
				ResourceManager resManager = new ResourceManager(resFullName, assembly);
				return resManager.GetObject(resId.ToLower().Replace('\\', '/')) as Stream;
			}
			catch (Exception ex)
			{
				// Any failure is logged and turned into null, so callers must check for null
				// instead of catching.
				if (Log.Error())
				{
					Log.Error(string.Format("Exception caught while trying to get resource {0} from assembly {1}. Returning a null resource.", resId, assembly.GetName().Name), ex);
				}
				return null;
			}
		}

		/// <summary>
		/// Debugging method to write an assembly resource stream to a file.
		/// </summary>
		/// <param name="resourceName">The resource to look for.</param>
		/// <param name="filename">The filename to write it to.</param>
		public static void WriteResourceToFile(string resourceName, string filename)
		{
			// Reads manifest resources by exact name, not the ".g" table used by
			// LoadResourceStream.
			using (Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				if (resource == null)
				{
					throw new InvalidOperationException(string.Format("Resource '{0}' wasn't found", resourceName));
				}
				byte[] buffer = new byte[resource.Length];
				// A single Read call is trusted to fill the buffer and its count is not checked.
				resource.Read(buffer, 0, (int)resource.Length);
				using (BinaryWriter writer = new BinaryWriter(File.Open(filename, FileMode.Create)))
				{
					writer.Write(buffer);
				}
			}
		}

		#endregion
	}
}
