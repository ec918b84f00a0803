/*
 * Reports whether a type implements the given interface, directly or through inheritance, by
 * scanning GetInterfaces. An interface type passed as its own target does not count.
 */
using System;

namespace Galvitix.Core.Utils
{
    internal static class TypeUtil
    {
        public static bool IsTypeDerivedFromInterface(Type type, Type interfaceType)
        {
            foreach(Type t in type.GetInterfaces())
            {
                if(t == interfaceType)
                {
                    return true;
                }
            }
            return false;
            
        }
    }
}
