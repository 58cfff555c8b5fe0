/*
 * Immutable model of an item's creator or last modifier. Its shape matches DriveOwnerAttributes,
 * but it exposes the email as Email while reading it from the "emailId" key. All four keys are
 * required and null-checked.
 */
using Autodesk.Extensions;
using Newtonsoft.Json;
namespace Melvitia.Connector.ADrive.DriveMicroService.Responses.Attributes
{
    internal class User
    {
        [JsonProperty("userId", Required = Required.Always)]
        public string UserId { get; }

        [JsonProperty("emailId", Required = Required.Always)] 
        public string Email { get; }
        
        [JsonProperty("firstName", Required = Required.Always)]
        public string FirstName { get; }
        
        [JsonProperty("lastName", Required = Required.Always)]
        public string LastName { get; }


        [JsonConstructor]
        public User(string userId, string emailId, string firstName, string lastName)
        {
            Check.IsNotNull(userId, nameof(userId));
            Check.IsNotNull(emailId, nameof(emailId));
            Check.IsNotNull(firstName, nameof(firstName));
            Check.IsNotNull(lastName, nameof(lastName));
            
            UserId = userId;
            Email = emailId;
            FirstName = firstName;
            LastName = lastName;
        }
    }
}
