using VelreTo.BL.Exceptions;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    /// <summary>
    /// Represents a service that call the inncist services
    /// </summary>
    public abstract partial class BaseAppService : IIGSService
    {
    }
}
