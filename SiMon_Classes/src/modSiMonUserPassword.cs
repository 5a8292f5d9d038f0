/*
 * Builds a random password by drawing characters, with repetition, from an allowed set. When no
 * Random is passed, each index comes from RandomNumberGenerator.GetInt32. When one is passed, that
 * Random supplies every index, so a seeded instance gives repeatable output.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SiMon_Classes;

public static class modSiMonUserPassword
{
    public static string GenerateRandomPassword(int passwordLength = 15, string allowedChars = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890!?&%$-_.", Random RngObj = null, int RngLengthMinIfEmpty = 15, int RngLengthMaxIfEmpty = 20)
    {
        // See https://docs.aws.amazon.com/secretsmanager/latest/userguide/randomGenerationHints.html
        if (allowedChars.Length <= 0) return "";
        // The flag has to be set before the null case is filled in, because the fallback Random is
        // used only to pick a length.
        bool useSecureRng = RngObj is null;
        if (RngObj is null)
            RngObj = new Random();
        if (RngLengthMinIfEmpty <= 0)
            RngLengthMinIfEmpty = 15;
        if (RngLengthMaxIfEmpty <= 0)
            RngLengthMaxIfEmpty = 20;
        // A length of zero or less is drawn with an exclusive upper bound, so the default bounds
        // give 15 to 19 characters.
        if (passwordLength <= 0)
            passwordLength = RngObj.Next(RngLengthMinIfEmpty, RngLengthMaxIfEmpty);
        var newPassword = new StringBuilder();
        int passwortLength = passwordLength;
        for (int i = 1, loopTo = passwortLength; i <= loopTo; i++)
            newPassword.Append(allowedChars[useSecureRng ? RandomNumberGenerator.GetInt32(0, allowedChars.Length) : RngObj.Next(0, allowedChars.Length)]);

        return newPassword.ToString();
    }
}
