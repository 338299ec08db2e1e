/*
 * Groups payment cards under a single owner key so that several Card records can share one holder.
 */
#region

using System.Collections.Generic;
using Eclipse.Logbook.Entities.Interfaces;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class CardOwner
    {
        public CardOwner()
        {
            // Starting with an empty list lets callers add cards straight away without first
            // checking for null.
            Cards = new List<Card>();
        }

        public int CardOwnerId { get; set; }
        public List<Card> Cards { get; set; }
    }
}
