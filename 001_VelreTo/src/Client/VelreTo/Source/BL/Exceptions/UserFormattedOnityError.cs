/*
 * Exception type whose constructors pass an optional message and inner exception straight to the
 * base Exception.
 */
using System;

namespace VelreTo.Source.BL.Exceptions
{
  public class UserFormattedOnityError : Exception
  {
    public UserFormattedOnityError()
    {
    }

    public UserFormattedOnityError(string userMessage)
      : base(userMessage)
    {
    }

    public UserFormattedOnityError(string userMessage, Exception ex)
      : base(userMessage, ex)
    {
    }
  }
}
