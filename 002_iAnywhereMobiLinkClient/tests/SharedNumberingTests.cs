/*
 * Pins enum numbers. Errors start at 1, so a zeroed DBSC_ErrorInfo carries no defined type.
 * Internal events start at 1000, which UNKNOWN shares, above exactly eleven public codes.
 */
using System;
using System.Linq;
using iAnywhere.MobiLink.Client;
using Xunit;

public class SharedNumberingTests
{
    [Fact]
    public void NumbersSharedWithTheOtherSideHold()
    {
        Assert.Equal(1, (int)DBSC_ErrorType.DBSC_ERR_OK);
        Assert.False(Enum.IsDefined(typeof(DBSC_ErrorType), default(DBSC_ErrorInfo).type));
        Assert.Equal(1000, (int)DBSC_EventType.DBSC_EVENTTYPE_FIRST_INTERNAL);
        Assert.Equal(DBSC_EventType.DBSC_EVENTTYPE_UNKNOWN, DBSC_EventType.DBSC_EVENTTYPE_FIRST_INTERNAL);
        // The eleven public event codes, ERROR_MSG through DOWNLOAD_COMMITTED, all lie below it.
        Assert.Equal(11, Enum.GetValues<DBSC_EventType>().Count(e => e < DBSC_EventType.DBSC_EVENTTYPE_FIRST_INTERNAL));
    }
}
