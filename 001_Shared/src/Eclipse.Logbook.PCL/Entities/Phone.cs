/*
 * Phone stores a typed phone number that belongs to a person or an office, with factory methods
 * for desk, cell and home numbers.
 */
namespace Eclipse.Logbook.Entities
{
    public class Phone
    {
        /// <summary>
        /// A desk phone leaves IsCell false, so Person.HomePhone can pick it as a home phone.
        /// </summary>
        public static Phone Desk(string number = "")
        {
            return new Phone { Type = "desk", Number = number };
        }

        /// <summary>
        /// The only factory that sets IsCell, which is the flag Person's cell-phone lookups test.
        /// </summary>
        public static Phone CellPhone(string number = "")
        {
            return new Phone
            {
                Number = number,
                IsCell = true,
                Type = "cell"
            };
        }

        public static Phone HomePhone(string number = "")
        {
            return new Phone
            {
                Number = number,
                Type = "home"
            };
        }

        public int PhoneId { get; set; }
        public string Type { get; set; }
        public string Number { get; set; }
        public bool IsCell { get; set; }
        public Person Person { get; set; }
        public int? PersonId { get; set; }
        public Office Office { get; set; }
        public int? OfficeId { get; set; }
    }
}
