namespace Galvitix.Core.Web
{
    /// <summary>
    /// Why a web service call or a validation failed; <see cref="None"/> means it did not. The web
    /// service sends these by number.
    /// </summary>
    internal enum ErrorCode
    {
        None = 0,

        // Given by the web service
        NotSignedIn,
        UserNameInvalid,
        PasswordInvalid,
        ServiceUnavailable,

        // Given by the validation of the user's input
        UserNameEmpty,
        UserNameTooShort,
        UserNameTooLong,
        UserNameBadFormat,
        PasswordEmpty,
        PasswordTooShort,
        PasswordTooLong,
        PasswordsDontMatch,
        PasswordSimilarToUserName,
        PasswordSimilarToRealName,
        EmailEmpty,
        EmailTooLong,
        EmailBadFormat,
        ResetCodeEmpty,
        ResetCodeTooShort,
        ResetCodeTooLong,
        RealNameEmpty,
        InvitationCodeEmpty,
        InvitationCodeTooShort,
        InvitationCodeTooLong,
        VerificationCodeEmpty,
        VerificationCodeTooShort,
        VerificationCodeTooLong,
        CaptchaEmpty,
        OccupationEmpty,
        HearAboutUsEmpty,
        MustAgreeToTerms
    }
}
