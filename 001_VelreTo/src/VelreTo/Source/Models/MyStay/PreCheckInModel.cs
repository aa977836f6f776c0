/*
 * Collects a guest's contact and address details for pre-check-in, together with the selected and
 * pre-assigned rooms and a list of companions.
 */
using System;
using VelreTo.Source.Models.DALVEREX;

namespace VelreTo.Source.Models.MyStay
{
    public class PreCheckInModel
    {
        public PreCheckInModel()
        {
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string PhonePrefix { get; set; }
        public string PhoneAreaCode { get; set; }
        public string Address { get; set; }
        public string Colony { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string StateCode { get; set; }
        public string City { get; set; }

        /// <summary>
        /// Computed on every read and never stored. String concatenation treats null as empty, so a
        /// first name with a null LastName gives that name followed by a space.
        /// </summary>
        public string Name
        {
            get
            {
                return FirstName + " " + LastName;
            }
        }
        public AvailableRooms SelectedRoom { get; set; }

        public AvailableRooms PreAssignRoom { get; set; }

        /// <summary>
        /// No constructor assigns this array, so it is null until a caller sets it.
        /// </summary>
        public CompanionsModel[] companions { get; set; }
    }

    /// <summary>
    /// One companion entry: a name, whether the companion is an adult, and an Index position.
    /// </summary>
    public class CompanionsModel
    {
        public string Name { get; set; }
        public bool IsAdult { get; set; }
        public int Index { get; set; }

    }
}
