/*
 * Deletes a file if it exists. When access is denied, it kills processes named after the file that
 * have it loaded as a module, then retries once. Any further failure is swallowed.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Galvitix
{
	internal static class FileUtil
	{
		public static void Delete(string file)
		{
			if (File.Exists(file))
			{
				try
				{
					File.Delete(file);
				}
				catch (UnauthorizedAccessException)
				{
					foreach (var prc in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(file)))
					{
						foreach (ProcessModule mod in prc.Modules)
						{
							if (String.Compare(mod.FileName, file, true) == 0)
							{
								prc.Kill();
								break;
							}
						}
					}
					try
					{
						File.Delete(file);
					}
					catch
					{

					}
				}
				catch
				{

				}
			}
		}
	}
}
