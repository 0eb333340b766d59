// Stand-in for the app store's billing service. It answers unpaid; only a test's own call to
// AnswerPaidInTests makes it answer paid (Engine.Reset sets it back).
using System;
using UnityEngine;

public static class AppStore
{
    static bool s_b_answer_paid;

    public static void AnswerPaidInTests(bool b_paid)
    {
        s_b_answer_paid = b_paid;
    }

    public static void Purchase(string productKey, Action<bool> onResult)
    {
        Debug.Log("AppStore: purchase " + productKey + (s_b_answer_paid ? " paid" : " unpaid"));
        onResult(s_b_answer_paid);
    }
}
