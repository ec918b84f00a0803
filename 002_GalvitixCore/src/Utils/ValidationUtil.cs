namespace Galvitix.Core.Utils
{
    using System.Text.RegularExpressions;

    using Galvitix.Core.Web;

    /// <summary>
    /// Validation utility class.
    /// </summary>
    internal static class ValidationUtil
    {
        #region Private Members

        /// <summary>
        /// Email validation regex.
        /// </summary>
        private static readonly Regex m_emailRegex = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*\z");

        /// <summary>
        /// User name validation regex.
        /// </summary>
        private static readonly Regex m_userNameRegex = new Regex("^[a-z][a-z0-9_\\.]*$");

        #endregion

        #region Public methods

        /// <summary>
        /// Validates the name of the user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateUserName(string userName)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(userName))
            {
                code = ErrorCode.UserNameEmpty;
            }
            else if (userName.Length < 4)
            {
                // Accepted user names are 4 to 255 characters long, and the length is checked
                // before the format.
                code = ErrorCode.UserNameTooShort;
            }
            else if (userName.Length > 255)
            {
                code = ErrorCode.UserNameTooLong;
            }
            else if (!m_userNameRegex.IsMatch(userName.ToLower()))
            {
                code = ErrorCode.UserNameBadFormat;
            }

            return code;
        }

        /// <summary>
        /// Validates the the specified password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidatePassword(string password)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(password))
            {
                code = ErrorCode.PasswordEmpty;
            }
            else if (password.Length < 6)
            {
                // Accepted passwords are 6 to 32 characters, so "abcde" is too short and a
                // 33-character password is too long.
                code = ErrorCode.PasswordTooShort;
            }
            else if (password.Length > 32)
            {
                code = ErrorCode.PasswordTooLong;
            }

            return code;
        }

        /// <summary>
        /// Validates the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="password2">The password2.</param>
        /// <returns>Validation result.</returns>

        public static ErrorCode ValidatePassword(string password, string password2)
        {
            // Check that the confirmation password is not the same
            if (password != password2)
            {
                // As in the longer overload, a mismatch is reported before any length rule is
                // checked.
                return ErrorCode.PasswordsDontMatch;
            }

            // Validate password (standard validation)
            return ValidatePassword(password);
        }

        /// <summary>
        /// Validates the email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateEmail(string email)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(email))
            {
                code = ErrorCode.EmailEmpty;
            }
            else if (email.Length > 50)
            {
                // Addresses longer than 50 characters are rejected before the pattern is tried.
                code = ErrorCode.EmailTooLong;
            }
            else if (!m_emailRegex.IsMatch(email))
            {
                code = ErrorCode.EmailBadFormat;
            }

            return code;
        }

        /// <summary>
        /// Validates the user name or email.
        /// </summary>
        /// <param name="userNameOrEmail">The user name or email.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateUserNameOrEmail(string userNameOrEmail)
        {
            // The input is accepted if it is a valid user name or a valid e-mail. When both checks
            // fail, the user-name error is returned rather than the e-mail one.
            var code = ValidateUserName(userNameOrEmail);
            if (code == ErrorCode.None)
            {
                return code;
            }

            var code2 = ValidateEmail(userNameOrEmail);
            if (code2 == ErrorCode.None)
            {
                return code2;
            }

            return code;
        }

        /// <summary>
        /// Validates the reset code.
        /// </summary>
        /// <param name="resetCode">The reset code.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateResetCode(string resetCode)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(resetCode))
            {
                code = ErrorCode.ResetCodeEmpty;
            }
            else if (resetCode.Length < 32)
            {
                // Reset codes must be exactly 32 characters; anything shorter or longer gets its
                // own error.
                code = ErrorCode.ResetCodeTooShort;
            }
            else if (resetCode.Length > 32)
            {
                code = ErrorCode.ResetCodeTooLong;
            }

            return code;
        }

        /// <summary>
        /// Validates the real name.
        /// </summary>
        /// <param name="realName">Name of the real.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateRealName(string realName)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(realName))
            {
                code = ErrorCode.RealNameEmpty;
            }

            return code;
        }

        /// <summary>
        /// Validates the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="password2">The password2.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="realName">Name of the real.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidatePassword(string password, string password2, string userName, string realName)
        {
            // Check that the confirmation password is not the same
            if (password != password2)
            {
                // A mismatch is reported before strength rules, so two different weak passwords
                // give PasswordsDontMatch, not a length error.
                return ErrorCode.PasswordsDontMatch;
            }

            // Validate password (standard validation)
            var code = ValidatePassword(password);
            if (code != ErrorCode.None)
            {
                return code;
            }

            // Validate that the password does not contain an account name
            if (!StringUtil.IsNullOrBlank(userName))
            {
                // Containment is tested both ways and is case-sensitive: with user name "alice",
                // both "alice123" and "lic" fail, while "Alice123" passes.
                if (password.Contains(userName) || userName.Contains(password))
                {
                    // A user-name match returns at once, so the real-name check only runs when the
                    // user-name check passes.
                    return ErrorCode.PasswordSimilarToUserName;
                }
            }

            // Validate that the password does not contain a personal name
            if (!StringUtil.IsNullOrBlank(realName))
            {
                // The real name gets the same two-way, case-sensitive test; a match sets the code,
                // which is then returned.
                if (password.Contains(realName) || realName.Contains(password))
                {
                    code = ErrorCode.PasswordSimilarToRealName;
                }
            }

            // Success
            return code;
        }

        /// <summary>
        /// Validates the invitation code.
        /// </summary>
        /// <param name="invitationCode">The invitation code.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateInvitationCode(string invitationCode)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(invitationCode))
            {
                code = ErrorCode.InvitationCodeEmpty;
            }
            else if (invitationCode.Length < 8)
            {
                // Invitation codes must be exactly 8 characters.
                code = ErrorCode.InvitationCodeTooShort;
            }
            else if (invitationCode.Length > 8)
            {
                code = ErrorCode.InvitationCodeTooLong;
            }

            return code;
        }

        /// <summary>
        /// Validates the activation code.
        /// </summary>
        /// <param name="verificationCode">The verification code.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateActivationCode(string verificationCode)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(verificationCode))
            {
                code = ErrorCode.VerificationCodeEmpty;
            }
            else if (verificationCode.Length < 32)
            {
                // Activation codes use the same exact 32-character rule as reset codes.
                code = ErrorCode.VerificationCodeTooShort;
            }
            else if (verificationCode.Length > 32)
            {
                code = ErrorCode.VerificationCodeTooLong;
            }

            return code;
        }

        /// <summary>
        /// Validates the captcha.
        /// </summary>
        /// <param name="captcha">The captcha.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateCaptcha(string captcha)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(captcha))
            {
                code = ErrorCode.CaptchaEmpty;
            }

            return code;
        }

        /// <summary>
        /// Validates the occupation.
        /// </summary>
        /// <param name="occupation">The occupation.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateOccupation(string occupation)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(occupation))
            {
                code = ErrorCode.OccupationEmpty;
            }

            return code;
        }

        /// <summary>
        /// Validates the hear about us.
        /// </summary>
        /// <param name="hearAboutUs">The hear about us.</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateHearAboutUs(string hearAboutUs)
        {
            var code = ErrorCode.None;
            if (StringUtil.IsWhitespaceOrNullOrBlank(hearAboutUs))
            {
                code = ErrorCode.HearAboutUsEmpty;
            }

            return code;
        }

        /// <summary>
        /// Validates the agree to terms.
        /// </summary>
        /// <param name="agreeToTerms">if set to <c>true</c> [agree to terms].</param>
        /// <returns>Validation result.</returns>
        public static ErrorCode ValidateAgreeToTerms(bool agreeToTerms)
        {
            var code = ErrorCode.None;
            if (!agreeToTerms)
            {
                // Error: User did not agree to terms:
                code = ErrorCode.MustAgreeToTerms;
            }

            return code;
        }
        #endregion
    }
}
