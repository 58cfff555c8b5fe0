/*
 * Wraps a person entity as IHubPerson, reading the first and last names from its attributes on
 * each access.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System;

    using Autodesk.A360.Client.Entities;

    public class HubPerson : IHubPerson
    {
        private readonly Person _person;
        public string FirstName => this._person.Attributes.FirstName;
        public string LastName => this._person.Attributes.LastName;

        internal HubPerson(Person person)
        {
           // Rejects null so the name getters can rely on a person.
           this._person 
                    = person ?? throw new ArgumentNullException(nameof(person));
        }

    }
}
