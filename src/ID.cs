/*
 * Builds a random string of the given length, with each character drawn independently from
 * lowercase letters and digits.
 */
using System;
using System.Linq;

public static class ID
{
    static Random random = new Random();
    public static string GenerateAlphanumeric(int length = 16)
    {
        return new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyz0123456789", length)
        .Select(s => s[random.Next(s.Length)]).ToArray());
    }
}
