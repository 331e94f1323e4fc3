/*
 * Turns validation failures into one string. ErrorString gathers every error message in
 * ModelState, or each IdentityError's Description, and Join concatenates them with the separator.
 * For example, errors "A" and "B" with ", " give "A, B", and no errors give an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace BomReceiveService.Extensions
{
    public static class StringExtensions
    {
        public static string Join(this IEnumerable<string> values, string separator)
        {
            return string.Join(separator, values);
        }

        public static string ErrorString(this ModelStateDictionary modelState, string separator)
        {
            return modelState.Values.SelectMany(x => x.Errors.Select(z => z.ErrorMessage)).Join(separator);
        }

        public static string ErrorString(this IEnumerable<IdentityError> errors, string separator)
        {
            return errors.Select(error => error.Description).Join(separator);
        }
    }
}
