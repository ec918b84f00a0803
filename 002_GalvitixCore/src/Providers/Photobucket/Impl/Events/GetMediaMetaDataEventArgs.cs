/*
 * Carries the outcome of a media metadata request: a success flag, the title, an error message and
 * the pixel size.
 */
using System;

namespace Galvitix.Core.Providers.Photobucket.Impl.Events
{
	internal class GetMediaMetaDataEventArgs : EventArgs
	{
		public bool Succeeded { get; set; }
		public string Title { get; set; }
		public string ErrorMessage { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
