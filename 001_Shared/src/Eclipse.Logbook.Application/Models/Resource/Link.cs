/*
 * Describes a link by relation, target and method. The generic form adds a default instance of T
 * as its schema.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Resource
{
    public class Link
    {
        public string Rel { get; set; }
        public string Href { get; set; }
        public string Method { get; set; }
    }

    public class Link<T>:Link
    {
        public Link()
        {
            // Throws at runtime if T lacks a public parameterless constructor.
            Schema = Activator.CreateInstance<T>();
        }

        public T Schema { get; set; }
    }
}
