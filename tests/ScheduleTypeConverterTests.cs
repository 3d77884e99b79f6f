/*
 * Checks how ScheduleTypeConverter turns schedules into display text and back. Convert is given
 * only a schedule's Guid and must produce text such as "Every 3 days". ConvertStringToEnum reads
 * both the current texts and the older texts. Every direction the converter does not support must
 * throw.
 */
using System;
using System.Globalization;
using TransferProfiles.Schedules;
using TransferProfiles.StringResources;
using Xunit;

namespace AfmDatabaseLayer.Tests
{
    public class ScheduleTypeConverterTests : TestFolder
    {
        [Theory]
        [InlineData(ScheduleType.Once, 1, 0, "Once")]
        [InlineData(ScheduleType.Daily, 1, 0, "Every day")]
        [InlineData(ScheduleType.Daily, 3, 0, "Every 3 days")]
        [InlineData(ScheduleType.TriggerHour, 1, 60, "Every hour")]
        [InlineData(ScheduleType.TriggerHour, 1, 120, "Every 2 hours")]
        [InlineData(ScheduleType.TriggerMinutes, 1, 1, "Every minute")]
        [InlineData(ScheduleType.TriggerMinutes, 1, 15, "Every 15 minutes")]
        [InlineData(ScheduleType.Weekly, 1, 0, "Weekly")]
        [InlineData(ScheduleType.Monthly, 1, 0, "Monthly")]
        [InlineData(ScheduleType.OnFolderChange, 1, 0, "On folder change")]
        [InlineData(ScheduleType.OnLaunch, 1, 0, "On launch")]
        public void ConvertShowsTheTypeOfTheScheduleWithTheGuid(ScheduleType type, int days, int minutes, string expected)
        {
            // Start resets the profile manager. The schedule is then added inside an automated
            // profile, so the Guid passed to Convert can be matched to a schedule.
            ProfileManagerTests.Start();
            var schedule = ProfileManagerTests.NewSchedule("Run", type, days, minutes);
            ProfileManagerTests.Pm.AddProfile(ProfileManagerTests.NewAutomated("Backup", schedule));

            // Daily takes its count from days and the trigger types take theirs from minutes. For
            // example, 3 days gives "Every 3 days" and 120 minutes gives "Every 2 hours". A count
            // of 1 gives the singular form, as in "Every minute".
            Assert.Equal(expected, new ScheduleTypeConverter().Convert(schedule.Guid, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Theory]
        [InlineData(AfmStrings.Once, ScheduleType.Once)]
        [InlineData(Strings.Once, ScheduleType.Once)]
        [InlineData(AfmStrings.Weekly, ScheduleType.Weekly)]
        [InlineData(Strings.Weekly, ScheduleType.Weekly)]
        [InlineData(AfmStrings.Monthly, ScheduleType.Monthly)]
        [InlineData(Strings.Monthly, ScheduleType.Monthly)]
        [InlineData(AfmStrings.OnFolderChange, ScheduleType.OnFolderChange)]
        [InlineData(Strings.OnFolderChange, ScheduleType.OnFolderChange)]
        [InlineData(AfmStrings.OnLaunch, ScheduleType.OnLaunch)]
        [InlineData(Strings.OnLaunch, ScheduleType.OnLaunch)]
        [InlineData("EveryDay", ScheduleType.Daily)]
        [InlineData("EveryHour", ScheduleType.TriggerHour)]
        [InlineData("EveryMinute", ScheduleType.TriggerMinutes)]
        [InlineData("Fortnightly", ScheduleType.Unknown)]
        public void ConvertStringToEnumReadsOldAndCurrentTexts(string text, ScheduleType expected)
        {
            // Both the AfmStrings and the Strings constants map to the same type. "Fortnightly" is
            // not recognized, so it yields Unknown instead of throwing.
            Assert.Equal(expected, ScheduleTypeConverter.ConvertStringToEnum(text));
        }

        [Fact]
        public void ConvertBackAndAnUnknownTypeAreRefused()
        {
            // The converter works one way only, so ConvertBack refuses.
            Assert.Throws<NotSupportedException>(() => new ScheduleTypeConverter().ConvertBack("Once", typeof(ScheduleType), null, CultureInfo.InvariantCulture));
            // ConvertStringToEnum accepts unknown text, but turning the Unknown type back into
            // text throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => ScheduleTypeConverter.ConvertEnumToString(new WindowsTaskSchedule { ScheduleType = ScheduleType.Unknown }));
        }
    }
}
