/*
 * Makes a random GUID string with the hyphens removed and its first character replaced by a random
 * lowercase letter.
 */
using System.Windows.Resources;
using System;

namespace Galvitix.Core.Utils
{
	class GUIDUtil
	{


		public static char getRandomLetter()
		{
			Random rd = new Random();
			int iRand = rd.Next(26);
			// 97 is the character code of 'a', so Next(26) gives 'a' through 'z'.
			return (char)(97 + iRand);
		}

		public static string CreateGUIDWithoutHyphensAndFirstCharLetter()
		{
			string GUID = Guid.NewGuid().ToString();
			GUID = GUID.Replace("-", "");
			GUID = getRandomLetter() + GUID.Substring(1);
			return GUID;
		}



	}

}
