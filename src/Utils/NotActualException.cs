/*
 * Another exception type that adds nothing to Exception, so only its type identifies it.
 */
using System;

namespace Utils
{
    public class NotActualException : Exception
    {
    }
}
