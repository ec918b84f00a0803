/*
 * Declares FacebookProvider, an empty internal class with no members or behavior.
 */
using Galvitix.Core.Pictures;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Providers.Facebook
{
	class FacebookProvider
	{
	}
}
