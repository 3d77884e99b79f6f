namespace AfmDatabaseLayer
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;

    using Scheduler;

    using TransferProfiles;
    using TransferProfiles.Schedules;
    using TransferProfiles.StringResources;

    /// <summary>
    /// The schedule type converter.
    /// </summary>
    public class ScheduleTypeConverter : IValueConverter
    {
        /// <summary>
        /// The convert.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The System.Object.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a schedule name string, and the lookup result goes straight
            // to ConvertEnumToString.
            var transferSchedule = ProfileManager.Instance.GetSchedule((string)value);
            return ConvertEnumToString(transferSchedule);
        }

        /// <summary>
        /// The convert enum to string.
        /// </summary>
        /// <param name="transferSchedule">
        /// The transfer Schedule.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// </exception>
        public static string ConvertEnumToString(ITransferSchedule transferSchedule)
        {
            switch (transferSchedule.ScheduleType)
            {
                case ScheduleType.Once:
                    return Strings.Once;
                case ScheduleType.Daily:
                    {
                        // Daily, hourly and minute schedules must be a WindowsTaskSchedule whose
                        // first trigger is Daily. Otherwise the casts throw, and First throws on
                        // an empty trigger list.
                        var daily = (Daily)((WindowsTaskSchedule)transferSchedule).Triggers.First();
                        return daily.RecurEveryNDays == 1
                            ? Strings.EveryDay
                            : string.Format(Strings.EveryDays, daily.RecurEveryNDays);
                    }

                case ScheduleType.TriggerHour:
                    {
                        var daily = (Daily)((WindowsTaskSchedule)transferSchedule).Triggers.First();
                        // Integer division drops leftover minutes: 90 gives 1 ("every hour"), and
                        // 150 gives 2.
                        var hour = daily.RepeatEveryNMinute / 60;
                        return hour == 1 ? Strings.EveryHour : string.Format(Strings.EveryHours, hour);
                    }

                case ScheduleType.TriggerMinutes:
                    {
                        var daily = (Daily)((WindowsTaskSchedule)transferSchedule).Triggers.First();
                        return daily.RepeatEveryNMinute == 1
                            ? Strings.EveryMinute
                            : string.Format(Strings.EveryMinutes, daily.RepeatEveryNMinute);
                    }

                case ScheduleType.Monthly:
                    return Strings.Monthly;
                case ScheduleType.Weekly:
                    return Strings.Weekly;
                case ScheduleType.OnFolderChange:
                    return Strings.OnFolderChange;
                case ScheduleType.OnLaunch:
                    return Strings.OnLaunch;
                // Unknown and any other value throw here, unlike ConvertStringToEnum, which
                // returns Unknown.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The convert string to enum.
        /// </summary>
        /// <param name="triggerType">
        /// The trigger type.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        public static ScheduleType ConvertStringToEnum(string triggerType)
        {
            // Each name is accepted in both its AfmStrings and Strings form, and triggerType must
            // not be null.
            if (triggerType.Equals(AfmStrings.Once) || triggerType.Equals(Strings.Once))
            {
                return ScheduleType.Once;
            }

            if (triggerType.Equals(AfmStrings.Monthly) || triggerType.Equals(Strings.Monthly))
            {
                return ScheduleType.Monthly;
            }

            if (triggerType.Equals(AfmStrings.Weekly) || triggerType.Equals(Strings.Weekly))
            {
                return ScheduleType.Weekly;
            }

            if (triggerType.Equals(AfmStrings.OnLaunch) || triggerType.Equals(Strings.OnLaunch))
            {
                return ScheduleType.OnLaunch;
            }

            if (triggerType.Equals(AfmStrings.OnFolderChange) || triggerType.Equals(Strings.OnFolderChange))
            {
                return ScheduleType.OnFolderChange;
            }

            // From here on the checks are literal substrings, so "EveryDays" maps to Daily and
            // "EveryHours" to TriggerHour.
            if (triggerType.Contains("EveryDay"))
            {
                return ScheduleType.Daily;
            }

            if (triggerType.Contains("EveryHour"))
            {
                return ScheduleType.TriggerHour;
            }

            if (triggerType.Contains("EveryMinute"))
            {
                return ScheduleType.TriggerMinutes;
            }

            // Text that matches nothing returns Unknown instead of throwing.
            return ScheduleType.Unknown;
        }

        /// <summary>
        /// The convert back.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="targetType">
        /// The target types.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        /// <returns>
        /// The System.Object.
        /// </returns>
        /// <exception cref="NotSupportedException">
        /// </exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion works one way only, and a binding that writes back through this converter
            // throws.
            throw new NotSupportedException();
        }
    }
}
