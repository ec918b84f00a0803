/*
 * Copies an embedded resource of this assembly into a file, replacing any existing file. A missing
 * resource throws InvalidOperationException, which RunBoostrapper catches to fall back to running
 * the application.
 */
using System;
using System.IO;
using System.Reflection;

namespace Galvitix
{
	internal static class ResourceUtil
	{
		public static void WriteResourceToFile(string resourceName, string filename)
		{
			using (var resStr = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				if (resStr == null)
					throw new InvalidOperationException(string.Format("Resource '{0}' wasn't found", resourceName));

				var buffer = new byte[resStr.Length];
				resStr.Read(buffer, 0, (int)resStr.Length);
				using (var fs = File.Open(filename, FileMode.Create))
				using (BinaryWriter br = new BinaryWriter(fs))
					br.Write(buffer);
			}
		}
	}
}
