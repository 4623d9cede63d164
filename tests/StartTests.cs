using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class StartTests : Fresh
{
    // A click typed right after a load meets started scripts; a script's exception from a click is logged and the session goes on.
    [Fact]
    public void TypedLinesAfterALoadPullAndAScriptsExceptionIsLogged ()
    {
        Console.SetIn (new StringReader ("PurchaseVehicle\nSelectClassGardenTractor\nSelectVehiclegarden_blue\nPurchaseVehicle\n"
            + "SelectState\nPullButton\nwait 3\nthrottle 1\nwait 30\nthrottle 0\nwait 6\n"));
        Program.Main (new string[0]);
        // Exactly one line may start with "error:", the script's exception.
        Assert.Single (Regex.Matches (Said, "^error:", RegexOptions.Multiline));
        Assert.Contains ("error: KeyNotFoundException", Said);
        Assert.Contains ("purchase_container_message: Vehicle Purchased", Said);
        // The session goes on to print results6, payout and points lines in that order.
        Assert.Matches ("results6: .*\npayout: .*\npoints: ", Said);
    }
}
