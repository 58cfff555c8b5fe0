/*
 * Wraps a service property definition for the shell and fixes its value type once, in the
 * constructor, by mapping the service data type to a shell data type. Five service types are
 * mapped. Any other type makes construction throw, so every instance that exists has a known type.
 * The two display settings start at fixed defaults, and callers can change them afterwards through
 * their setters.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using System;
using System.Collections.Generic;
using VtipDataType = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.DataType;

namespace Melvitia.Applications.Tray.ShellBoost
{
    internal class ShellPropertyDefinition: IShellPropertyDefinition
    {
        private readonly PropertyDefinition _sourcePropertyDefinition;
        private readonly ShellPropertyDataType _dataType;

        public ShellPropertyDefinition(PropertyDefinition sourcePropertyDefinition)
        {
            Check.IsNotNull(sourcePropertyDefinition, nameof(sourcePropertyDefinition));

            _sourcePropertyDefinition = sourcePropertyDefinition;

            // Mapping: Image becomes Binary and Decimal becomes Single, while String, Boolean and
            // DateTime map to the shell types of the same name.
            switch (_sourcePropertyDefinition.ValueDataType)
            {
                case VtipDataType.Image:
                    {
                        _dataType = ShellPropertyDataType.Binary;
                        break;
                    }
                case VtipDataType.String:
                    {
                        _dataType = ShellPropertyDataType.String;
                        break;
                    }
                case VtipDataType.Decimal:
                    {
                        _dataType = ShellPropertyDataType.Single;
                        break;
                    }
                case VtipDataType.Boolean:
                    {
                        _dataType = ShellPropertyDataType.Boolean;
                        break;
                    }
                case VtipDataType.DateTime:
                    {
                        _dataType = ShellPropertyDataType.DateTime;
                        break;
                    }
                default:
                    {
                        // Thrown from the constructor, so an unsupported definition yields no
                        // object at all rather than one with an unset type.
                        throw new NotSupportedException("This property type is not supported");
                    }
            }

            // A new definition is not on by default and has visible index 0 until a caller sets
            // otherwise.
            OnByDefault = false;
            VisibleIndex = 0;
        }

        public string Id => _sourcePropertyDefinition.Id;

        public ShellPropertyDataType DataType => _dataType;

        public bool OnByDefault { get; set; }

        public int VisibleIndex { get; set; }

        public IEnumerable<string> DerivedPropertyIds => _sourcePropertyDefinition.DerivedPropertyIds;
    }
}
