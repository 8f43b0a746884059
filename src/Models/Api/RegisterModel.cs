/*
 * Carries the fields a caller sends to register a customer: sign-in details, personal data,
 * address parts, phone and fax, time zone, VAT number and the newsletter choice.
 */
namespace DraraZo.WebApi.Models.Api
{
    public class RegisterModel
    {
        public string Email { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        /// <summary>
        /// The three date-of-birth parts are separate nullable numbers, so each one can be left out
        /// on its own.
        /// </summary>
        public int? DateOfBirthDay { get; set; }
        public int? DateOfBirthMonth { get; set; }
        public int? DateOfBirthYear { get; set; }
        public string Company { get; set; }
        public string StreetAddress { get; set; }
        public string StreetAddress2 { get; set; }
        public string ZipPostalCode { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Unlike the date parts, these two ids are not nullable, so a request that leaves them out
        /// gives 0.
        /// </summary>
        public int CountryId { get; set; }
        public int StateProvinceId { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string TimeZoneId { get; set; }
        public string VatNumber { get; set; }
        public bool Newsletter { get; set; }
    }
}
