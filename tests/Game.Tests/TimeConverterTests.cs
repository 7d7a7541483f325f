using System;
using Xunit;

public class TimeConverterTests
{
    [Fact]
    public void ServerMillisecondsBecomeLocalTimeWithTheServersZoneOffset()
    {
        TimeConverter.SetDateTimeOffset(8);
        try
        {
            // 2020-01-01 00:00:00 UTC as the server sends it (ms since the epoch), shown at UTC+8.
            Assert.Equal(new DateTime(2020, 1, 1, 8, 0, 0), TimeConverter.ConvertUnixTimeToDateTime(1577836800000L));
            Assert.Equal(TimeSpan.FromMinutes(90), TimeConverter.ConvertUnixTimeToTimeDuration(5400));
        }
        finally
        {
            TimeConverter.SetDateTimeOffset(0);
        }
    }
}
