// Stand-in for the app store's billing service: a purchase is answered unpaid.
// Only a test's own call may set answer_paid.
using System;

public static class Billing
{
    public static bool answer_paid;

    public static bool Purchase (string product_id)
    {
        Console.WriteLine ("store: " + product_id + (answer_paid ? " paid" : " not paid"));
        return answer_paid;
    }
}
