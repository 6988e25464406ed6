using System;

namespace Valbevex.Domain.Models
{
    /// <summary>
    /// ValbevexUserOid and AzureB2cOid are separate ids and are not interchangeable.
    /// </summary>
    public class BasicLoggedInUserInfo
    {
        public Guid ValbevexUserOid { get; set; }
        public Guid AzureB2cOid { get; set; }
        public string AzureB2cEmail { get; set; }
    }
}
