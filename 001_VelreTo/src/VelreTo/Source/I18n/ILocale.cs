/*
 * Declares getting the current locale as a String and setting it, with no argument or from a
 * String.
 */
using System;

namespace VelreTo.I18n
{
    public interface ILocale
    {
        String GetCurrent();

        void SetLocale();

        void SetLocale(String netLocale);
    }
}
