/*
 * Holds one payment card's number, security code, name and expiry month and year as strings, plus
 * an optional link to the CardOwner that groups cards.
 */
#region

using Eclipse.Logbook.Entities.Interfaces;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class Card
    {
        public int CardId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Ccv { get; set; }
        public string ExpireMonth { get; set; }
        public string ExpireYear { get; set; }
        public CardOwner CardOwner { get; set; }
        /// <summary>
        /// Nullable, so a card can exist without an owner; the CardOwner navigation property and
        /// this key describe the same link.
        /// </summary>
        public int? CardOwnerId { get; set; }
    }
}
