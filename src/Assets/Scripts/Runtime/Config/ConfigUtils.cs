/*
 * Evaluates a comparison chosen in config between two integers, with countTo as the left operand
 * and countWith as the right.
 */
using System;

public class ConfigUtils
{
    public enum CompareType
    {
        None,
        Less,
        LessEqual,
        Equal,
        Greater,
        GreaterEqual,
        NotEqual
    }

    public static bool CompareByType(CompareType howCompare, int countTo, int countWith)
    {
        switch (howCompare)
        {
            case CompareType.Less:
                return countTo < countWith;
            case CompareType.LessEqual:
                return countTo <= countWith;
            case CompareType.Equal:
                return countTo == countWith;
            case CompareType.Greater:
                return countTo > countWith;
            case CompareType.GreaterEqual:
                return countTo >= countWith;
            case CompareType.NotEqual:
                return countTo != countWith;
            // None and any value outside the enum come here and throw, so config must name a real
            // operator. For example, Less with 3 and 5 returns true.
            default:
                throw new Exception("Compare Type is not valid!");
        }
    }
}
