/*
 * Supplies an array of Type objects.
 */
using System;

namespace Eclipse.Logbook.Reflection
{
    public interface ITypeResolver
    {
        Type[] GetTypes();
    }
}
