using System;
using System.Text;

namespace Eclipse.Logbook.Utilities
{
    public class Randomizer
    {
        private readonly Random random = new Random();

        /// <summary>
        /// A string of random letters A-Z, in lower case if asked.
        /// </summary>
        public string String(int size, bool lowerCase)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < size; i++)
            {
                builder.Append((char)('A' + random.Next(26)));
            }
            return lowerCase ? builder.ToString().ToLower() : builder.ToString();
        }
    }
}
