/*
 * Wraps one Document Manager configuration (SwDMConfiguration12) and turns its custom properties,
 * preview image, components, references, ID, parent name and SpeedPak flag into plain .NET values.
 * The wrapped object comes from the internal constructor or from the SwDMConfiguration setter, and
 * that setter requires Application to be assigned first. Most members check for a wrapped object
 * and turn exceptions into a logged default: an empty array, null, 0, an empty string or false.
 * GetReferencesInformation is the exception: it throws when nothing is wrapped. Each call brackets
 * its work with Start and End on a logger that all instances share.
 */
using System;
using System.Collections.Generic;
using CaldeLio.SWDMProvider.Exceptions;
using System.Reflection;

namespace CaldeLio.SWDMProvider
{
    public class Configuration
    {
        /// <summary>
        /// Prefix placed before a property name in the Start log messages of the property methods.
        /// </summary>
        private const string FieldNamePrefix = "FieldName=\"";
        /// <summary>
        /// One static logger shared by every instance, keyed by the declaring type that reflection
        /// finds when the type is initialised.
        /// </summary>
        private static Logger myLogger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read only by the Application property and checked by the SwDMConfiguration setter; no
        /// other member here uses it.
        /// </summary>
        private Application myApp;
        /// <summary>
        /// The wrapped configuration. It is null when nothing has been wrapped, or when the object
        /// given to the internal constructor lacks the SwDMConfiguration12 interface; most members
        /// then fall back to their defaults.
        /// </summary>
        private SolidWorks.Interop.swdocumentmgr.SwDMConfiguration12 swConfiguration;
        private Document myDoc;
        public Application Application
        {
            get
            {
                return myApp;
            }
            set
            {
                myApp = value;
            }
        }
        /// <summary>
        /// Gets or sets the document.
        /// </summary>
        /// <value>
        /// The document.
        /// </value>
        public Document Document
        {
            get
            {
                return myDoc;
            }
            set
            {
                myDoc = value;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {

            get
            {
                string result = "";

                // With nothing wrapped, Name is the empty string rather than null.
                if (swConfiguration != null)
                {
                    result = swConfiguration.Name;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the swDMConfiguration.
        /// </summary>
        /// <value>
        /// The swDM configuration.
        /// </value>
        /// <exception cref="InvalidOperationException">Configuration.myApp must not be null when setting SwDMConfiguration.</exception>
        internal SolidWorks.Interop.swdocumentmgr.SwDMConfiguration12 SwDMConfiguration
        {
            get
            {
                return swConfiguration;
            }
            set
            {
                // Application has to be set before this setter is used; the internal constructor
                // writes the field directly and skips this check.
                if (myApp == null)
                {
                    throw new InvalidOperationException("Configuration.myApp must not be null when setting SwDMConfiguration.");                    
                }
                swConfiguration = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration"/> class.
        /// </summary>
        public Configuration()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Configuration"/> class.
        /// </summary>
        /// <param name="swConfigurationPar">The sw configuration par.</param>
        internal Configuration(SolidWorks.Interop.swdocumentmgr.ISwDMConfiguration swConfigurationPar)
        {
            // The as cast yields null instead of throwing when the passed object does not
            // implement SwDMConfiguration12.
            swConfiguration = swConfigurationPar as SolidWorks.Interop.swdocumentmgr.SwDMConfiguration12;
        }

        /// <summary>
        /// Gets the custom properties.
        /// </summary>
        /// <returns></returns>
        public CustomProperty[] GetCustomProperties()
        {
            //zero count out, no try/catch required
            if(swConfiguration == null || swConfiguration.GetCustomPropertyCount() == 0) return Array.Empty<CustomProperty>();

            // The COM call hands back its arrays as object. Holding them as dynamic lets the
            // assignments below convert them to typed arrays, with the check done at run time.
            dynamic fieldNames;
            dynamic fieldTypes;
            dynamic resolvedValues;
            dynamic rawValues;

            try
            {
                myLogger.Start("swConfiguration is null =\"" + (swConfiguration == null) + "\"");
                // The four out arrays are parallel: index i of each describes the same property.
                swConfiguration.GetAllCustomPropertyNamesAndValues(
                    out fieldNames,
                    out fieldTypes,
                    out resolvedValues,
                    out rawValues);
            }
            catch (Exception e)
            {
                myLogger.Error(e);
                // A failed COM call gives an empty array, the same result as a configuration with
                // no properties.
                return new CustomProperty[0];
            }
            finally
            {
                myLogger.End();
            }

            string[] fieldNamesArr = fieldNames;
            SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType[] fieldTypesArr = fieldTypes;
            string[] resolvedValuesArr = resolvedValues;
            string[] rawValuesArr = rawValues;

            myLogger.Start();

            List<CustomProperty> result =
                new List<CustomProperty>(fieldNamesArr.Length);

            // A property whose conversion throws is logged and skipped, so the result can be
            // shorter than the name array. For example, with three names where the second fails,
            // two properties come back in their original order.
            for (int i = 0; i < fieldNamesArr.Length; i++)
            {
                try
                {
                    CustomProperty currProp = new CustomProperty();
                    currProp.ConvertToProperties(fieldNamesArr[i],
                        fieldTypesArr[i], resolvedValuesArr[i],
                        rawValuesArr[i]);

                    result.Add(currProp);
                }
                catch (Exception ex)
                {
                    myLogger.Error(
                        "Property [" + fieldNamesArr[i] + "]" +
                        " has wrong value" +
                        " : " + resolvedValuesArr[i], ex);
                }
            }

            myLogger.End();

            return result.ToArray();
        }
        /// <summary>
        /// Gets the preview.
        /// </summary>
        /// <returns></returns>
        public byte[] GetPreview()
        {
            // Starts at None so that the null-conditional call below, which does not run when
            // nothing is wrapped, leaves it unchanged.
            SolidWorks.Interop.swdocumentmgr.SwDmPreviewError warning = SolidWorks.Interop.swdocumentmgr.SwDmPreviewError.swDmPreviewErrorNone;
            try
            {
                myLogger.Start("swConfiguration is null =\"" + (swConfiguration == null) + "\"");

                // With no wrapped configuration this gives null and the warning stays None, so the
                // method returns null rather than an empty array.
                byte[] pngBitmapBytes = swConfiguration?.GetPreviewPNGBitmapBytes(out warning) as byte[];
                // PNG bytes are tried first. Any PNG preview error falls back to the bitmap bytes,
                // and if that also reports an error an empty array comes back. For example, a PNG
                // warning followed by a bitmap warning of None returns the bitmap bytes.
                if (warning != SolidWorks.Interop.swdocumentmgr.SwDmPreviewError.swDmPreviewErrorNone)
                {
                    pngBitmapBytes = (byte[]) swConfiguration.GetPreviewBitmapBytes(out warning);
                    if (warning != SolidWorks.Interop.swdocumentmgr.SwDmPreviewError.swDmPreviewErrorNone)
                    {
                        return new byte[0];
                    }
                }

                return pngBitmapBytes;

            }
            catch (Exception e)
            {
                myLogger.Error(e);
                return new byte[0];
            }
            finally
            {
                myLogger.End();
            }
        }
        /// <summary>
        /// Adds the custom property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public bool AddCustomProperty(CustomProperty property)
        {
            // A null property returns false before any logging takes place.
            if (property == null)
            {
                return false;
            }

            bool result = false;
            try
            {
                // Maps the wrapper's type onto the Document Manager enum before anything is
                // written. A conversion failure lands in the catch and yields false.
                SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType type = Helpers.EnumToConverter<SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType>.Convert(property.Type);
                myLogger.Start(FieldNamePrefix + property.Name + "\"SwDmCustomInfoType=" + property.Type + "FieldValue=\"" + property.StringValue + "\"");
                // With nothing wrapped the result stays false; otherwise it is whatever
                // AddCustomProperty reports.
                if (swConfiguration != null)
                {
                    result = swConfiguration.AddCustomProperty(
                        property.Name,
                        type,
                        property.StringValue
                        );
                }
            }
            catch (Exception e)
            {
                result = false;
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("AddCustomProperty=" + result.ToString());
            }
            return result;
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <returns></returns>
        public Component[] GetComponents()
        {
            // Stays empty when the parallel loop below throws, because result is only replaced
            // after every iteration has finished.
            Component[] result = Array.Empty<Component>();
            try
            {
                myLogger.Start("GetComponents");
                if (swConfiguration == null) return Array.Empty<Component>();

                // A null or non-array return from the COM call yields an empty array.
                if (swConfiguration.GetComponents() is not object[] components) return Array.Empty<Component>();

                var resultBag = new System.Collections.Concurrent.ConcurrentBag<Component>();

                // Each COM component is wrapped in parallel, with at most one task per processor.
                // ConcurrentBag makes the concurrent Add calls safe but does not keep the source
                // order, so the returned order can differ from the configuration's order. A failed
                // cast in any iteration surfaces as an AggregateException that the catch below
                // logs.
                System.Threading.Tasks.Parallel.ForEach(components,
                    new System.Threading.Tasks.ParallelOptions
                    {
                        MaxDegreeOfParallelism = Environment.ProcessorCount
                    }, (component) =>
                    {
                        resultBag.Add(new Component()
                        {
                            SwDMComponent =
                                (SolidWorks.Interop.swdocumentmgr.SwDMComponent7)component
                        });
                    });

                result = resultBag.ToArray();
            }
            catch (Exception e)
            {
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("GetComponents");
            }
            return result;
        }

        /// <summary>
        /// Gets the custom property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public CustomProperty GetCustomProperty(string name)
        {
            // Defaults used when nothing is wrapped: an unknown type and empty strings.
            SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType type = SolidWorks.Interop.swdocumentmgr.SwDmCustomInfoType.swDmCustomInfoUnknown;
            string value = "";
            string resolved = "";
            CustomProperty result = null;

            try
            {
                myLogger.Start(FieldNamePrefix + name);
                if (swConfiguration != null)
                {
                    // The value comes back as the return value, while the type and the resolved
                    // text come back through out parameters.
                    value = swConfiguration?.GetCustomPropertyValues(name, out type, out resolved);
                }

                // A CustomProperty is built even when nothing is wrapped, from the name,
                // swDmCustomInfoUnknown and two empty strings. Null comes back only when something
                // throws.
                result = new CustomProperty();
                result.ConvertToProperties(name, type, value, resolved);
            }

            catch (Exception e)
            {
                result = null;
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("GetCustomProperty=\""+ value +"\"");
            }
            return result;
        }

        /// <summary>
        /// Deletes the custom property.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public bool DeleteCustomProperty(string name)
        {
            bool result = false;
            try
            {
                myLogger.Start(FieldNamePrefix + name);
                // There is no null check here. With nothing wrapped the call throws, and the catch
                // reports that as false.
                result = swConfiguration.DeleteCustomProperty(name);
            }
            catch (Exception e)
            {
                result = false;
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("DeleteCustomProperty=\"" + result.ToString() + "\"");
            }
            return result;
        }

        /// <summary>
        /// Sets the custom property.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public bool SetCustomProperty(CustomProperty property)
        {
            if (property == null)
            {
                return false;
            }

            bool result = false;
            try
            {
                myLogger.Start(FieldNamePrefix + property.Name + "\"newValue=\"" + property.StringValue + "\"");

                if (swConfiguration != null)
                {
                    // workaround for Unsupported Reflect on method error
                    swConfiguration.GetCustomPropertyNames();

                    swConfiguration.SetCustomProperty(
                        property.Name,
                        property.StringValue
                        );
                    // The outcome of SetCustomProperty is not examined, so true means only that
                    // both calls finished without throwing.
                    result = true;
                }
            }
            catch (Exception e)
            {
                result = false;
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End();
            }
            return result;
            
        }

        /// <summary>
        /// Gets the custom property names.
        /// </summary>
        /// <returns></returns>
        public string[] GetCustomPropertyNames()
        {
            // Null rather than an empty array is returned both when nothing is wrapped and when
            // the call fails.
            string[] oResult = null;
            try
            {
                myLogger.Start();
                if (swConfiguration != null)
                {
                    oResult = (string[])swConfiguration.GetCustomPropertyNames();
                }
            }
            catch (Exception e)
            {
                oResult = null;
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End();
            }
            return oResult;
        }

        /// <summary>
        /// Gets the custom property count.
        /// </summary>
        /// <returns></returns>
        public int GetCustomPropertyCount()
        {
            // Nothing wrapped and a failed call both give 0, the same as a configuration with no
            // properties.
            int oResult = 0;
            try
            {
                myLogger.Start();
                if (swConfiguration != null)
                {
                    oResult = swConfiguration.GetCustomPropertyCount();

                }
            }
            catch (Exception e)
            {
                oResult = 0;
                myLogger.Error(e);
            }
            finally
            {
               myLogger.End("GetCustomPropertyCount=" + oResult.ToString());
            }
            return oResult;
        }

        /// <summary>
        /// Gets the ID.
        /// </summary>
        /// <returns></returns>
        public int GetID()
        {
            // 0 is returned both when nothing is wrapped and when the call fails.
            int oResult = 0;
            try
            {
                myLogger.Start();
                if (swConfiguration != null)
                {
                    oResult = swConfiguration.GetID();
                }
            }
            catch (Exception e)
            {
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("GetID=" + oResult.ToString());
            }
            return oResult;
        }

        /// <summary>
        /// Gets the name of the parent configuration.
        /// </summary>
        /// <returns></returns>
        public string GetParentConfigurationName()
        {
            // An empty string is returned both when nothing is wrapped and when the call fails.
            string oResult = "";
            try
            {
                myLogger.Start();
                if (swConfiguration != null)
                {
                    oResult = swConfiguration.GetParentConfigurationName();
                }
            }
            catch (Exception e)
            {
                oResult = "";
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("GetParentConfigurationName=\"" + oResult + "\"");
            }
            return oResult;
        }
        /// <summary>
        /// Gets the reference file names.
        /// </summary>
        /// <returns></returns>
        public ReferenceInformation[] GetReferencesInformation()
        {
            // Unlike the other readers, this method throws when nothing is wrapped instead of
            // returning a default.
            if (swConfiguration == null)
            {
                throw new InvalidOperationException("Configuration.myApp must not be null when setting SwDMConfiguration.");
            }

            // Get reference file names
            object oRefNamesVar;
            object oRefTypesVar;          // Unused ubt needed in the swConfiguration call 
            object oIsSuppresedArrVar;
            object oIsVirtualArrVar;

            try
            { 
                myLogger.Start("swConfiguration is null =\"" + (swConfiguration == null) + "\"");

                // The names, suppressed flags and virtual flags come back as parallel arrays, with
                // index i describing one reference.
                swConfiguration.GetReferencesInformation2(
                    out oRefNamesVar, out oRefTypesVar, out oIsSuppresedArrVar,
                    out oIsVirtualArrVar);
            }
            catch(Exception e)
            {
                myLogger.Error(e);
                return new ReferenceInformation[0];
            }
            finally
            {
                myLogger.End();
            }
            
            // No names means no references, so an empty array is returned.
            if (oRefNamesVar == null)
            {
                return new ReferenceInformation[] { };
            }

            // These casts and the loop run outside the try, so their exceptions reach the caller.
            // One example is the ArgumentException that ReferenceInformation raises for a null or
            // empty file name.
            string[] fileNames = (string[])oRefNamesVar;
            bool[] suppressed = (bool[])oIsSuppresedArrVar;
            bool[] virtuals = (bool[])oIsVirtualArrVar;

            int fileCount = fileNames.Length;
            ReferenceInformation[] result =
                new ReferenceInformation[fileCount];
            // Each entry combines fileNames[i], suppressed[i] and virtuals[i]. For example, two
            // names give two entries in the same order.
            for (int i = 0; i < fileCount; i++)
            {
                result[i] = new ReferenceInformation(
                    fileNames[i],
                    suppressed[i],
                    virtuals[i]);
            }

            return result;
        }

        /// <summary>
        /// Determines whether this instance is speed pak.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is speed pak; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSpeedPak()
        {
            // Stays false when nothing is wrapped or when the call throws.
            bool oresult = false;
            try
            {
                myLogger.Start();
                if (swConfiguration != null)
                {
                    oresult = swConfiguration.IsSpeedPak();
                }
            }
            catch (Exception e)
            {
                myLogger.Error(e);
            }
            finally
            {
                myLogger.End("IsSpeedPak=" + oresult.ToString());
            }

            return oresult;
        }

    }
}
