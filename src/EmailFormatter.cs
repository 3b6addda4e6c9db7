/*
 * Fills the temperature placeholders in a message template: %ct% takes the reading, %ht% the high
 * and %lt% the low. Each is formatted with two decimals and group separators in the current
 * culture.
 */
using System;
using System.Text;

namespace SelveLix.Common
{
    public static class EmailFormatter
    {
        public static String Format(String message, Single readingTemperature, Double lowTemperature, Double highTemperature)
        {
            StringBuilder str = new StringBuilder(message);
            str.Replace(@"%ct%", readingTemperature.ToString("N2"));
            str.Replace(@"%ht%", highTemperature.ToString("N2"));
            str.Replace(@"%lt%", lowTemperature.ToString("N2"));
            return str.ToString();
        }
    }
}
