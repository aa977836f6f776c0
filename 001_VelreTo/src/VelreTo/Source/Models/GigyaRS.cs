/*
 * Plain data classes that Newtonsoft.Json maps to and from snake_case JSON for a customer account:
 * credentials, the account record with its profile, custom address and preference fields, email
 * lists and a session cookie. None of them holds logic. Each JsonProperty string fixes the JSON
 * key, so a C# property can be renamed freely, but editing an attribute string changes what is
 * read and written. GigyaRS is the only class that nests another, holding a ProfileGigya. No
 * property in this file refers to AccountInfoGigya, Data, Emails, LoginGigya, Profile or
 * SessionInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelreTo.Source.Models
{
    /// <summary>
    /// Informació del compte de client de Gigya
    /// </summary>
    public class AccountInfoGigya
    {
        /// <summary>
        /// Holds the api_key, secret and uid keys for an account. It is shaped like LoginGigya but
        /// carries uid in place of the login id and password.
        /// </summary>
        [JsonProperty("api_key")]
        public string ApiKey {
            get;
            set;
        }

        [JsonProperty("secret")]
        public string Secret {
            get;
            set;
        }

        [JsonProperty("uid")]
        public string UID {
            get;
            set;
        }
    }

    /// <summary>
    /// Flat record of custom account fields. Every member is a string except AcceptTerms and
    /// Subscribe, so values keep whatever text the JSON holds and are not parsed.
    /// </summary>
    public class Data {
        /// <summary>
        /// Keys ending in _3 form a parallel set beside the unsuffixed ones: street, colony,
        /// municipality, postal_code, num_ext, num_int and street_address_one/two. Each key has its
        /// own property, and nothing copies values between the two sets.
        /// </summary>
        [JsonProperty("municipality_3")]
        public string Municipality3 {
            get;
            set;
        }

        /// <summary>
        /// private_offers (plural) and private_offer further down are different keys bound to
        /// separate properties.
        /// </summary>
        [JsonProperty("private_offers")]
        public string PrivateOffers {
            get;
            set;
        }

        [JsonProperty("street_address_two")]
        public string StreetAddressTwo {
            get;
            set;
        }

        [JsonProperty("personalization_sites")]
        public string PersonalizationSites {
            get;
            set;
        }

        /// <summary>
        /// When the key is absent this bool stays false, and the same holds for Subscribe. A JSON
        /// null here makes Newtonsoft throw instead, because bool is not nullable.
        /// </summary>
        [JsonProperty("accept_terms")]
        public Boolean AcceptTerms {
            get;
            set;
        }

        [JsonProperty("renvarex_number")]
        public string RenvaRexNumber {
            get;
            set;
        }

        [JsonProperty("city_3")]
        public string City3 {
            get;
            set;
        }

        [JsonProperty("country_3")]
        public string Country3 {
            get;
            set;
        }

        [JsonProperty("state_3")]
        public string State3 {
            get;
            set;
        }

        [JsonProperty("is_phone_s")]
        public string IsPhoneS {
            get;
            set;
        }

        [JsonProperty("num_int_3")]
        public string NumInt3 {
            get;
            set;
        }

        [JsonProperty("colony_3")]
        public string Colony3 {
            get;
            set;
        }

        [JsonProperty("street_address_one")]
        public string StreetAddressOne {
            get;
            set;
        }

        [JsonProperty("postal_code_3")]
        public string PostalCode3 {
            get;
            set;
        }

        /// <summary>
        /// rate_code_fr uses underscores while RateCode below uses the hyphenated "rate-code".
        /// Newtonsoft matches keys ignoring case but not punctuation, so each must match exactly.
        /// </summary>
        [JsonProperty("rate_code_fr")]
        public string RateCodeFr {
            get;
            set;
        }

        [JsonProperty("subscribe")]
        public Boolean Subscribe {
            get;
            set;
        }

        [JsonProperty("municipality")]
        public string Municipality {
            get;
            set;
        }

        [JsonProperty("street")]
        public string Street {
            get;
            set;
        }

        [JsonProperty("num_ext")]
        public string NumExt {
            get;
            set;
        }

        [JsonProperty("num_ext_3")]
        public string NumExt3 {
            get;
            set;
        }

        [JsonProperty("street_address_one_3")]
        public string StreetAddressOne3 {
            get;
            set;
        }

        [JsonProperty("colony")]
        public string Colony {
            get;
            set;
        }

        [JsonProperty("street_address_two_3")]
        public string StreetAddressTwo3 {
            get;
            set;
        }

        [JsonProperty("street_3")]
        public string Street3 {
            get;
            set;
        }

        [JsonProperty("number_cp")]
        public string NumberCP {
            get;
            set;
        }

        [JsonProperty("num_int")]
        public string NumInt {
            get;
            set;
        }

        [JsonProperty("phone_number")]
        public string PhoneNumber {
            get;
            set;
        }

        [JsonProperty("is_address_s")]
        public string IsAddressS {
            get;
            set;
        }

        [JsonProperty("contra_cp")]
        public string ContraCP {
            get;
            set;
        }

        [JsonProperty("postal_code")]
        public string PostalCode {
            get;
            set;
        }

        [JsonProperty("private_offer")]
        public string PrivateOffer {
            get;
            set;
        }

        [JsonProperty("rate-code")]
        public string RateCode {
            get;
            set;
        }
    }

    /// <summary>
    /// If either key is missing, its list stays null rather than empty, so callers need a null
    /// check before iterating.
    /// </summary>
    public class Emails {
        [JsonProperty("verified")]
        public List<string> Verified {
            get;
            set;
        }

        [JsonProperty("unverified")]
        public List<string> Unverified {
            get;
            set;
        }
    }

    /// <summary>
    /// Account record that combines identifiers, tokens, credentials and the nested profile in one
    /// object.
    /// </summary>
    public class GigyaRS
    {
        [JsonProperty("member_number")]
        public string MemberNumber { get; set; }

        [JsonProperty("uid")]
        public string UID { get; set; }

        [JsonProperty("profile")]
        public ProfileGigya Profile { get; set; }

        [JsonProperty("provider")]
        public string Provider { get; set; }

        /// <summary>
        /// x_regToken and reg_token are distinct keys, filled independently.
        /// </summary>
        [JsonProperty("x_regToken")]
        public string XRegToken { get; set; }

        [JsonProperty("reg_token")]
        public string RegToken { get; set; }

        [JsonProperty("login_id")]
        public string LoginID { get; set; }

        /// <summary>
        /// Password is written along with every other member whenever a GigyaRS is serialized.
        /// </summary>
        [JsonProperty("password")]
        public string Password {
            get;
            set;
        }

        /// <summary>
        /// StatusCode has no JsonProperty, so it is written as "StatusCode" and read from any key
        /// that matches that name ignoring case.
        /// </summary>
        public Int32 StatusCode { get; set; }
    }

    /// <summary>
    /// Perfil del usuario, acorde a los datos que trae Gigya.
    /// </summary>
    public class ProfileGigya
    {
        /// <summary>
        /// ProfileGigya is a separate type from Profile. They share first_name, last_name, gender,
        /// email and the birth_* keys, but a change to one does not reach the other.
        /// </summary>
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Birthdate is a non-nullable DateTime filled by Newtonsoft's date parsing. It stays
        /// DateTime.MinValue if birth_date is missing and is not reconciled with the separate day,
        /// month and year fields.
        /// </summary>
        [JsonProperty("birth_date")]
        public DateTime Birthdate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// BirthDay, BirthMont and BirthYear stay 0 when their keys are absent, and a JSON null for
        /// any of them throws during deserialization.
        /// </summary>
        [JsonProperty("birth_day")]
        public Int32 BirthDay { get; set; }

        [JsonProperty("birth_month")]
        public int BirthMont { get; set; }

        [JsonProperty("birth_year")]
        public int BirthYear { get; set; }

        [JsonProperty("promo_code")]
        public string Promocode { get; set; }

        [JsonProperty("marital_status")]
        public string MaritalStatus { get; set; }

        /// <summary>
        /// The key never_publicity is what binds this value, whatever the property is called.
        /// </summary>
        [JsonProperty("never_publicity")]
        public string Publicity { get; set; }
    }

    /// <summary>
    /// Enviar la información necesaria para acceder a la cuenta.
    /// </summary>
    public class LoginGigya
    {
        /// <summary>
        /// Key publica para idenficar la aplicación ante gigya.
        /// </summary>
        [JsonProperty("api_key")]
        public string ApiKey {
            // LoginGigya is the credential payload, and serializing it writes api_key, secret,
            // login_id and password as ordinary JSON string fields.
            get;
            set;
        }

        /// <summary>
        /// Key privada para idenficar la aplicación ante gigya.
        /// </summary>
        [JsonProperty("secret")]
        public string Secret {
            get;
            set;
        }

        /// <summary>
        /// Información del  login generado por el cliente.
        /// </summary>
        [JsonProperty("login_id")]
        public string LoginID {
            get;
            set;
        }

        /// <summary>
        /// Información del password definida por el cliente.
        /// </summary>
        [JsonProperty("password")]
        public string Password {
            get;
            set;
        }
    }

    /// <summary>
    /// Información del perfil del usuario
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Nombre del usuario
        /// </summary>
        [JsonProperty("first_name")]
        public string FirstName {
            // Profile is the wider profile shape, adding age, city, country, state and photo URLs
            // while omitting promo_code and marital_status.
            get;
            set;
        }

        /// <summary>
        /// Apellido del usuario
        /// </summary>
        [JsonProperty("last_name")]
        public string LastName {
            get;
            set;
        }

        /// <summary>
        /// Edad del usuario
        /// </summary>
        [JsonProperty("age")]
        public Int32 Age {
            // Age is read as given and is not computed from the birth fields; it stays 0 when the
            // key is absent.
            get;
            set;
        }

        /// <summary>
        /// Día de cumpleaños del usuario
        /// </summary>
        [JsonProperty("birth_day")]
        public Int32 BirthDay {
            // As ints, the birth fields reject a JSON null with an exception and default to 0 when
            // missing.
            get;
            set;
        }

        /// <summary>
        /// Mes de cumpleaños del usuario
        /// </summary>
        [JsonProperty("birth_month")]
        public Int32 BirthMonth {
            get;
            set;
        }

        /// <summary>
        /// Año de nacimiento del usuario
        /// </summary>
        [JsonProperty("birth_year")]
        public Int32 BirthYear {
            get;
            set;
        }

        /// <summary>
        /// Ciudad del usuario
        /// </summary>
        [JsonProperty("city")]
        public string City {
            get;
            set;
        }

        /// <summary>
        /// País del usuario
        /// </summary>
        [JsonProperty("country")]
        public string Country {
            get;
            set;
        }

        /// <summary>
        /// Email del usuario
        /// </summary>
        [JsonProperty("email")]
        public string Email {
            get;
            set;
        }

        /// <summary>
        /// Género del usuario
        /// </summary>
        [JsonProperty("gender")]
        public string Gender {
            get;
            set;
        }

        /// <summary>
        /// URL de la foto del usuario
        /// </summary>
        [JsonProperty("photo_url")]
        public string PhotoURL {
            // Both photo_url and thumbnail_url are kept as raw strings and are not validated as
            // URIs.
            get;
            set;
        }

        /// <summary>
        /// Estado del usuario
        /// </summary>
        [JsonProperty("state")]
        public string State {
            get;
            set;
        }

        /// <summary>
        /// URL de la miniatura de la foto del usuario
        /// </summary>
        [JsonProperty("thumbnail_url")]
        public string ThumbnailURL
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Refresh session ID
    /// </summary>
    public class SessionInfo
    {
        /// <summary>
        /// Holds the session cookie's name and value as two separate strings.
        /// </summary>
        [JsonProperty("cookie_name")]
        public string CookieName {
            get;
            set;
        }

        [JsonProperty("cookie_value")]
        public string CookieValue {
            get;
            set;
        }
    }
}
