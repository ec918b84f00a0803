/*
 * Maps an enum value to display text in two steps: the fixed table below of client texts and
 * error-code messages is tried first, and any value not in it is turned into words built from its
 * name. A value added to an enum therefore still gets readable text, even with no entry in the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Galvitix.Core.Client.Resources;
using Galvitix.Core.Web;

namespace Galvitix.Core.Utils
{
    /// <summary>
    /// The text shown for an enum value: the client's texts, the messages of the error codes, and
    /// for any other value its name in words ("ExtraLarge" gives "Extra large").
    /// </summary>
    internal static class StringProvider
    {
        /// <summary>
        /// Keys are boxed enum values, and a boxed enum equals another only when both the type and
        /// the value match. A Strings member and an ErrorCode member with the same number are
        /// therefore separate keys. The initializer calls Add, so a duplicate key here would throw
        /// the first time the class is used.
        /// </summary>
        private static readonly Dictionary<Enum, string> ms_strings = new Dictionary<Enum, string>
        {
            { Strings.PreviewControl_Size, "Size:" },
            { Strings.PreviewControl_Copyright, "Copyright:" },
            { Strings.PreviewControlDetails_PictureDetails, "Picture details" },
            { Strings.PreviewControlDetails_BuyImage, "Buy this image" },
            { Strings.PreviewControlDetails_CopyrightNotice, "This image may be protected by copyright." },

            { ErrorCode.NotSignedIn, "You are not signed in." },
            { ErrorCode.UserNameInvalid, "The user name is invalid." },
            { ErrorCode.PasswordInvalid, "The password is invalid." },
            { ErrorCode.ServiceUnavailable, "The service is unavailable. Please try again later." },
            { ErrorCode.UserNameEmpty, "Please enter a user name." },
            { ErrorCode.UserNameTooShort, "The user name is too short." },
            { ErrorCode.UserNameTooLong, "The user name is too long." },
            { ErrorCode.UserNameBadFormat, "The user name may contain only letters, digits and underscores." },
            { ErrorCode.PasswordEmpty, "Please enter a password." },
            { ErrorCode.PasswordTooShort, "The password is too short." },
            { ErrorCode.PasswordTooLong, "The password is too long." },
            { ErrorCode.PasswordsDontMatch, "The passwords don't match." },
            { ErrorCode.PasswordSimilarToUserName, "The password is too similar to the user name." },
            { ErrorCode.PasswordSimilarToRealName, "The password is too similar to your name." },
            { ErrorCode.EmailEmpty, "Please enter an e-mail address." },
            { ErrorCode.EmailTooLong, "The e-mail address is too long." },
            { ErrorCode.EmailBadFormat, "Please enter a valid e-mail address." },
            { ErrorCode.ResetCodeEmpty, "Please enter the reset code." },
            { ErrorCode.ResetCodeTooShort, "The reset code is too short." },
            { ErrorCode.ResetCodeTooLong, "The reset code is too long." },
            { ErrorCode.RealNameEmpty, "Please enter your name." },
            { ErrorCode.InvitationCodeEmpty, "Please enter the invitation code." },
            { ErrorCode.InvitationCodeTooShort, "The invitation code is too short." },
            { ErrorCode.InvitationCodeTooLong, "The invitation code is too long." },
            { ErrorCode.VerificationCodeEmpty, "Please enter the verification code." },
            { ErrorCode.VerificationCodeTooShort, "The verification code is too short." },
            { ErrorCode.VerificationCodeTooLong, "The verification code is too long." },
            { ErrorCode.CaptchaEmpty, "Please type the characters you see in the picture." },
            { ErrorCode.OccupationEmpty, "Please enter your occupation." },
            { ErrorCode.HearAboutUsEmpty, "Please tell us how you heard about us." },
            { ErrorCode.MustAgreeToTerms, "Please agree to the terms of service." }
        };

        public static string GetString(Enum value)
        {
            string text;
            // A null value makes TryGetValue throw ArgumentNullException, before any name
            // conversion runs.
            if (ms_strings.TryGetValue(value, out text))
            {
                return text;
            }

            // The conversion first turns underscores into spaces. It then lowers every capital
            // that follows a non-space character and puts a space in front of it. "Foo_Bar" gives
            // "Foo Bar", because the B follows a space. "URLText" gives "U r l text", because each
            // capital after the first is split off.
            var words = new StringBuilder();
            // For a value that no member is named for, ToString gives its number, such as "5".
            // That string has no capitals and comes back unchanged. A combination of flags gives
            // names joined by ", ", and the capital after each space is kept.
            foreach (char c in value.ToString().Replace('_', ' '))
            {
                // The first character is never lowered, because words is still empty when it is
                // read.
                if (char.IsUpper(c) && words.Length > 0 && words[words.Length - 1] != ' ')
                {
                    words.Append(' ').Append(char.ToLowerInvariant(c));
                }
                else
                {
                    words.Append(c);
                }
            }
            return words.ToString();
        }
    }
}
