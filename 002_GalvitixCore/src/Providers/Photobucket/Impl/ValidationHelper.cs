/*
 * Guards the arguments of search, media metadata and user information requests. Each method throws
 * the standard argument exception before any request is built, and otherwise returns nothing.
 */
using System;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    internal static class ValidationHelper
    {
        public static void ValidateSearchParams(int number, int perPage, int page, int offset, int secondaryPerPage)
        {
            // Both bounds are inclusive: 1 and 200 pass, while 0 and 201 throw
            // ArgumentOutOfRangeException naming the parameter.
            if (number <= 0 || number > 200)
            {
                throw new ArgumentOutOfRangeException("number", "number must be between 1 and 200.");
            }
            if (perPage <= 0 || perPage > 200)
            {
                throw new ArgumentOutOfRangeException("perPage", "perPage must be between 1 and 200.");
            }
            // Pages are counted from 1, with no upper limit.
            if (page <= 0)
            {
                throw new ArgumentOutOfRangeException("page", "page must be greater than 0.");
            }
            // Only the upper bound of 200 is checked for this value.
            if (secondaryPerPage > 200)
            {
                throw new ArgumentOutOfRangeException("secondaryPerPage", "secondaryPerPage must be between 0 and 200.");
            }
        }

        public static void ValidateGetMediaMetaDataParams(string identifier)
        {
            if (identifier == null)
            {
                throw new ArgumentNullException("identifier", "identifier cannot be null.");
            }
        }

        public static void ValidateGetUserInformationParams(string userName)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName", "userName cannot be null.");
            }
        }
        
    }
}
