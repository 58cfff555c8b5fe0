/*
 * Immutable model of the owner of a shared drive, nested in SharedDriveAttributes. All four keys
 * are required and the constructor null-checks each one. An owner missing its user id, email,
 * first name or last name therefore fails the whole drive-info deserialization. The email is read
 * from the "emailId" key.
 */
using System;
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class DriveOwnerAttributes
    {
        [JsonProperty("userId", Required = Required.Always)]
        public String UserId { get; }

        [JsonProperty("emailId", Required = Required.Always)]
        public String EmailId { get; }
        
        [JsonProperty("firstName", Required = Required.Always)]
        public String FirstName { get; }
        
        [JsonProperty("lastName", Required = Required.Always)]
        public String LastName { get; }

        [JsonConstructor]
        public DriveOwnerAttributes(string userId, string emailId, string firstName, string lastName)
        {
            Check.IsNotNull(userId, nameof(userId));
            Check.IsNotNull(emailId, nameof(emailId));
            Check.IsNotNull(firstName, nameof(firstName));
            Check.IsNotNull(lastName, nameof(lastName));
            
            UserId = userId;
            EmailId = emailId;
            FirstName = firstName;
            LastName = lastName;
        }
    }
}
