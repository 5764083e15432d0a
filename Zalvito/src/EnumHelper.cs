using System;

namespace Zalvito
{
    public static class EnumHelper
    {
        public static T EnumParse<T>(string enumString)
        {
            // Names are case-sensitive, and numeric strings also parse. Throws ArgumentException
            // for an unknown name or when T is not an enum.
            return (T)Enum.Parse(typeof(T), enumString);
        }
    }


}
