/*
 * Shows and edits the file properties returned by the service's file property API for one selected
 * file. SetFileAsync clears the view, fetches properties on a worker task, merges every provider's
 * list into the bound FileProperties collection, and reports errors and timing. Edits made in the
 * grid or through the create-custom-property dialog mark items as Edited. The three save overrides
 * send all, edited or selected items to DoSaveFileProperties, which applies the returned values
 * back onto the same FileProperty objects. FileName and FileProperties are the state shared
 * between the load, edit and save paths.
 */
namespace JALVIREX.Testing.TestPlugins.FileProperties.ViewModels
{
    using JALVIREX.AddIns.Contracts;
    using JALVIREX.Client.SDK;
    using JALVIREX.Common.Utils;
    using JALVIREX.Logger;
    using JALVIREX.PresentationFramework;
    using JALVIREX.Service.Contracts;
    using JALVIREX.Testing.TestPlugins.Core;
    using JALVIREX.Testing.TestPlugins.Core.Currency;
    using JALVIREX.Testing.TestPlugins.Core.Data;
    using JALVIREX.Testing.TestPlugins.Core.ViewModels;
    using JALVIREX.Testing.TestPlugins.FileProperties.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using PresentationFramework.Services;
    using Autodesk.PresentationCore.ComponentModel;
    using FileProperty = JALVIREX.Testing.TestPlugins.FileProperties.Data.FileProperty;
    /// <summary>
    /// Plugin view model that links the host's file service views to the file property API and
    /// keeps the property list that the view binds to.
    /// </summary>
    public class FilePropertiesViewModel : FileServicesViewModelBase
    {
        #region Private data members

        /// <summary>
        /// Backing field for FileProperties; it is replaced with a new collection on each load,
        /// save or clear rather than edited in place, except by OnPropertyChanged and
        /// OnCreateCustomProperty.
        /// </summary>
        private ObservableCollection<FileProperty> m_fileProperties;

        /// <summary>
        /// Backing field for HasAnyResultErrors, copied from the API result's invalid-property
        /// flag.
        /// </summary>
        private bool m_HasAnyResultErrors;

        #endregion

        #region Public Members

        /// <summary>
        /// Bound command that opens the create-custom-property dialog; it can run only while a file
        /// name is set.
        /// </summary>
        public ICommand CreateCustomProperty
        {
            get; set;
        }

        /// <summary>
        /// The collection starts empty so that SetFileAsync can concatenate onto it and the
        /// command's enablement check has a list to work with.
        /// </summary>
        public FilePropertiesViewModel(IPluginHost host, IJalvirexApi jalvirexApi)
            : base(host, jalvirexApi)
        {
            CreateCustomProperty = new RelayCommand(OnCreateCustomProperty, CanCreateCustomProperty);
            this.FileProperties = new ObservableCollection<FileProperty>();
        }

        /// <summary>
        /// Shows the create-custom-property view modally and returns true only if the view model
        /// raised ViewClose while the dialog was open; closing any other way returns false.
        /// </summary>
        public static bool ShowCreateCustomPropertyDialog(CreateCustomPropertyViewModel viewModel, string title, Window parentWindow)
        {
            IView propertyView = ViewFactory.GetView("JALVIREX.Testing.TestPlugins.FileProperties.Views.CreateCustomPropertyView");
            propertyView.SetDataContext(viewModel);

            // The settings give a fixed 600-pixel width, a height fitted to content, no resizing,
            // centring on screen and the caller's window as owner.
            var settings = DialogSettings.DefaultModal;
            settings.Width = 600;
            settings.Title = title;
            settings.Icon = new BitmapImage(new Uri("pack://application:,,,/JALVIREX.Testing.TestHarness;component/Images/ToolsSmall.png", UriKind.RelativeOrAbsolute));
            settings.ResizeMode = ResizeMode.NoResize;
            settings.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            settings.SizeToContent = SizeToContent.Height;
            settings.Owner = parentWindow;

            bool isChanged = false;
            // Subscribed before ShowDialog because the dialog is modal, so ViewClose can only fire
            // during that call and the flag is read just after it returns.
            viewModel.ViewClose += new EventHandler((s, e) => { isChanged = true; });

            DialogService.ShowDialog(propertyView, viewModel, settings);
            return isChanged;
        }

        /// <summary>
        /// The private setter passes the field by reference with its name to ChangeProperty, so
        /// every reassignment goes through the base class.
        /// </summary>
        public ObservableCollection<FileProperty> FileProperties
        {
            get { return m_fileProperties; }
            private set
            {
                this.ChangeProperty("FileProperties",
                                        ref m_fileProperties,
                                        ref value);
            }
        }
        #endregion

        /// <summary>
        /// The setter raises the change notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool HasAnyResultErrors
        {
            get { return m_HasAnyResultErrors; }
            set
            {
                m_HasAnyResultErrors = value;
                this.FirePropertyChanged("HasAnyResultErrors");
            }
        }

        #region FileServicesViewModelBase implementation

        /// <summary>
        /// Loads the properties of fileName and returns a status, an error text, timing and the
        /// result-property dictionary. A thrown API exception leaves apiResult null, so only the
        /// error is shown. Any provider exception also turns a successful call into Failed at the
        /// end.
        /// </summary>
        public async Task<SetFileResult> SetFileAsync(string fileName)
        {
            // Clearing first drops the previous file's properties, because the provider loop below
            // appends to the current collection.
            ClearView();

            this.FileName = fileName;

            ResultStatus status = ResultStatus.Unknown;
            string errStr = string.Empty;
            // Starts at zero and stays zero if the API call throws; otherwise it is replaced with
            // the provider time reported by the result.
            TimeSpan? totalProviderTS = new TimeSpan();

            Stopwatch sw = new Stopwatch();

            GetFilePropertiesResult apiResult = null;
            var resultProperties = (IDictionary<string, ProviderPropertyResult>)null;
            JalvirexRollingLog.Instance.LogInformation($"Calling {this.JalvirexApi} GetFileProperties method ...");

            try
            {
                // The blocking API call runs on a worker task so the UI thread is free while it
                // runs. The stopwatch covers only that call.
                await Task.Factory.StartNew(() =>
                {
                    using (new StopwatchStartAndStop(sw))
                    {
                        apiResult = this.JalvirexApi.FilePropertyApi.GetFileProperties(fileName, this.PluginHost.GetProviderProperties());
                    }
                });
            }
            catch (Exception ex)
            {
                errStr = $"{ex.Message}";
            }

            JalvirexRollingLog.Instance.LogInformation($"Received response from {this.JalvirexApi} GetFileProperties method ...");

            if (apiResult != null)
            {
                // The elapsed value is read as ticks by the TimeSpan(long) constructor.
                totalProviderTS = new TimeSpan(apiResult.ElapsedProviderServiceExecutionTime);

                if (!apiResult.Success)
                {
                    status = ResultStatus.Failed;
                    errStr = apiResult.Exception.ToString();
                }
                else
                {
                    status = ResultStatus.Successful;
                    foreach (var result in apiResult.FilePropertyProviderResults)
                    {
                        // Provider errors are joined with a blank line between them, e.g. two
                        // failing providers A and B give "Provider = A", A's text, an empty line,
                        // "Provider = B", B's text.
                        if (!string.IsNullOrWhiteSpace(result.Exception))
                        {
                            if (errStr.Length > 0)
                            {
                                errStr += Environment.NewLine + Environment.NewLine;
                            }
                            errStr += $"Provider = {result.Name}" + Environment.NewLine + result.Exception.ToString();
                        }
                        var propItems = new List<FileProperty>();
                        foreach (var propItem in result.FileProperties)
                        {
                            var property = new FileProperty(propItem, result.Name);
                            // Image properties show "Disabled" as their source text unless the
                            // branch below finds a source for this one property.
                            var strValue = "Disabled";
                            if (propItem.PropertyDataType == DataTypeEnum.Image)
                            {
                                // Only the property with this property set id and PropId "17"
                                // takes its source text from the provider's
                                // "FileProperty.ThumbnailSource.Result" result property. Its value
                                // is cast directly, so a value that is not a byte array throws
                                // here.
                                if (propItem.PropSetId.Equals("{F29F85E0-4FF9-1068-AB91-08002B27B3D9}") &&
                                    propItem.PropId.Equals("17"))
                                {
                                    if (result.ResultProperties != null)
                                    {
                                        var rp = result.ResultProperties.FirstOrDefault(x => x.Name.Equals("FileProperty.ThumbnailSource.Result"));
                                        if (rp != null)
                                        {
                                            strValue = rp.Value;
                                        }
                                    }
                                    property.Value = new ImageData((byte[])propItem.Value, strValue);
                                }
                                else
                                {
                                    // Other image properties use a soft cast, so a value that is
                                    // not a byte array gives ImageData with null data instead of
                                    // throwing.
                                    var imgValue = propItem.Value as byte[];
                                    property.Value = new ImageData(imgValue, strValue);
                                }
                            }
                            // Every loaded property is watched so that a later Value change marks
                            // it Edited through OnPropertyChanged.
                            property.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                            propItems.Add(property);
                        }
                        HasAnyResultErrors = apiResult.HasInvalidProperties;
                        // Each provider's items are appended to a new collection, so properties
                        // from several providers appear together in provider order.
                        this.FileProperties = new ObservableCollection<FileProperty>(this.FileProperties.Concat(propItems));
                    }
                    if (resultProperties == null)
                    {
                        // Built from the API result's array on the successful path only; a failed
                        // or thrown call returns a null dictionary.
                        resultProperties = Utils.GetResultPropertiesDictionary(apiResult.ResultPropertiesArray);
                    }

                    // The view is flagged as having no provider when the successful result
                    // contains no provider results at all.
                    this.IsFileOperationProviderNotAvailable = !apiResult.FilePropertyProviderResults.Any();
                }
            }

            UpdateView();
            if (!string.IsNullOrWhiteSpace(errStr))
            {
                status = ResultStatus.Failed;
                JalvirexRollingLog.Instance.LogError(errStr);
                MessageBoxService.ShowError(errStr);
            }

            // Service time is reported only when the API is the WCF service implementation;
            // otherwise it is null.
            var totalServiceTS = ((JalvirexApi as JalvirexWcfServiceApi) != null) ? (TimeSpan?)sw.Elapsed : null;
            var operTimingInfo = new OperTimingInfo
            {
                TotalMgrExecutionTime = totalProviderTS,
                TotalProviderExecutionTime = totalProviderTS,
                TotalServiceExecutionTime = totalServiceTS,
            };

            return new SetFileResult(status, operTimingInfo, errStr, resultProperties);
        }


        #region FileProperty Update support
        /// <summary>
        /// Sends the given properties to the API in one call, then writes the returned values back
        /// onto the existing items. Items no provider returned are marked Unchanged. Errors are
        /// logged and shown, and the timing is passed to the host.
        /// </summary>
        private async Task DoSaveFileProperties(IEnumerable<FileProperty> inputUpdateProps)
        {

            var updateProps = new List<FilePropertyIn>();

            foreach (var prop in inputUpdateProps)
            {
                // Images send their bytes only when a thumbnail is available and null otherwise.
                // Other values send null when the item is set to null. The data type name is
                // parsed with Enum.Parse, which throws before the save if the name is not a
                // DataTypeEnum member.
                var imagePropertyData = prop.Value as ImageData;
                updateProps.Add(new FilePropertyIn
                {
                    PropId = prop.PropId,
                    PropSetId = prop.PropSetId,
                    PropertyDataType = (DataTypeEnum)Enum.Parse(typeof(DataTypeEnum), prop.PropDataType),
                    Value = imagePropertyData != null ? (imagePropertyData.IsThumbnailAvailable ? imagePropertyData.Data : null) : (prop.IsSetToNull ? null : prop.Value)
                });
            }


            String errStr = string.Empty;
            TimeSpan? totalProviderTS = new TimeSpan();
            TimeSpan? totalManagerTS = null;

            Stopwatch sw = new Stopwatch();

            UpdateFilePropertiesResult updateResult = null;
            // Clears the host's result properties before the save; they are filled again only if a
            // result comes back.
            this.PluginHost.UpdateProviderResultProperties(null);

            using (new StopwatchStartAndStop(sw))
            {
                // notify shell that we are starting an operation
                this.PluginHost.NotifyOperationStatus(Core.OperationStatus.Starting, "Saving ...");

                try
                {
                    // Do the save all at once so that we can correlate potential rename
                    // operations with an explicit set that was issued.
                    await Task.Factory.StartNew(() =>
                    {
                        updateResult = this.JalvirexApi.FilePropertyApi.UpdateFileProperties(
                            this.FileName, updateProps, this.PluginHost.GetProviderProperties());
                    });
                }
                catch (Exception ex)
                {
                    errStr = ex.Message;
                }
                finally
                {
                    // Runs in finally so the host always gets Finished after Starting, even when
                    // the call throws.
                    this.PluginHost.NotifyOperationStatus(Core.OperationStatus.Finished);
                }
            }

            if (updateResult != null)
            {
                if (updateResult.Success)
                {
                    // A new list holding the same FileProperty objects, so writing to its items
                    // changes the items already shown. The clones in updatedProperties track which
                    // requested items no provider returned.
                    var originalProperties = new List<FileProperty>(this.FileProperties.Select(x => x));
                    var updatedProperties = FileProperty.CloneList(inputUpdateProps);

                    totalProviderTS = new TimeSpan(updateResult.ElapsedProviderServiceExecutionTime);
                    totalManagerTS = new TimeSpan(updateResult.ElapsedExecutionTime);

                    foreach (var provResult in updateResult.UpdateFilePropertyProvidersResults)
                    {
                        if (!string.IsNullOrEmpty(provResult.Exception))
                        {
                            if (errStr.Length > 0)
                            {
                                errStr += Environment.NewLine + Environment.NewLine;
                            }
                            errStr += $"Provider = {provResult.Name}" + Environment.NewLine + provResult.Exception;
                        }

                        // handle the case where new properties were added and may need their PropSetId updated
                        UpdatePropSetIdForNewCustomPropItems(updatedProperties, provResult);
                        // Runs on both lists before matching so that a new custom property,
                        // created with an empty PropSetId, carries the PropSetId the provider gave
                        // it before Remove and IndexOf search the lists.
                        UpdatePropSetIdForNewCustomPropItems(originalProperties, provResult);

                        foreach (var updated in provResult.UpdatedFileProperties)
                        {
                            var watchProp = new FileProperty(updated.FileProperty, provResult.Name);
                            // remove any updated properties from the updated list.  this is used later to determine if the
                            // provider did not return any info on things that were supposed to be updated.
                            updatedProperties.Remove(watchProp);

                            var watchIndex = originalProperties.IndexOf(watchProp);
                            // A returned property with no match in the current list is reported as
                            // an error and skipped; it is not added.
                            if (watchIndex < 0)
                            {
                                if (errStr.Length > 0)
                                {
                                    errStr += Environment.NewLine + Environment.NewLine;
                                }
                                errStr += $"Updated file property returned does not exist in passed in update list: PropId={watchProp.PropId}, PropSetId={watchProp.PropSetId}, PropDataType={watchProp.PropDataType}.";
                            }
                            else
                            {
                                var watchItem = originalProperties[watchIndex];
                                if (updated.FileProperty.PropertyDataType == DataTypeEnum.Image)
                                {
                                    var currentValue = watchItem.Value as ImageData;
                                    // A returned image keeps the source text of the image it
                                    // replaces, or "Disabled" if the current value is not an
                                    // image.
                                    var strValue = (currentValue != null) ? currentValue.ImageSource : "Disabled";
                                    watchItem.Value = new ImageData(updated.FileProperty.Value as byte[], strValue);
                                }
                                else
                                {
                                    // A null returned value is shown as the text "<null>" instead
                                    // of leaving the cell empty.
                                    watchItem.Value = watchProp.Value != null ? watchProp.Value : "<null>";
                                }
                                watchItem.Replace(updated, provResult.Name);
                            }
                        }

                    }

                    // mark any items that were unchanged
                    foreach (var updatedProperty in updatedProperties)
                    {
                        var toFind = new FileProperty(updatedProperty);
                        var foundIndex = originalProperties.IndexOf(toFind);
                        if (foundIndex >= 0)
                        {
                            originalProperties[foundIndex].Status = StatusEnum.Unchanged;
                        }
                        else
                        {
                            // this tests the assumption that the front end will not add or subtract from the
                            // original list of working properties. if this throws, recheck the logic here
                            throw new Exception("The original passed in file properties list is interrupted.");
                        }
                    }

                    // Reassigning the collection publishes the updated items to the view.
                    this.FileProperties = new ObservableCollection<FileProperty>(originalProperties);
                }
                else
                {
                    // On an unsuccessful result, the service's exception text, or this default, is
                    // put before any provider errors already collected.
                    var errMsg = "Update References Failed";
                    if (!string.IsNullOrEmpty(updateResult.Exception))
                    {
                        errMsg = updateResult.Exception;
                    }
                    if (errStr.Length > 0)
                    {
                        errStr = errMsg + Environment.NewLine + Environment.NewLine + errStr;
                    }
                    else
                    {
                        errStr = errMsg;
                    }
                }

                // Runs for both success and failure whenever a result came back.
                this.PluginHost.UpdateProviderResultProperties(Utils.GetResultPropertiesDictionary(updateResult.ResultPropertiesArray));
            }

            UpdateView();
            if (!string.IsNullOrWhiteSpace(errStr))
            {
                JalvirexRollingLog.Instance.LogError(errStr);
                MessageBoxService.ShowError(errStr);
            }

            // On failure or an exception, the provider time stays zero and the manager time stays
            // null.
            var totalServiceTS = ((JalvirexApi as JalvirexWcfServiceApi) != null) ? (TimeSpan?)sw.Elapsed : null;
            var operTimingInfo = new OperTimingInfo
            {
                TotalMgrExecutionTime = totalManagerTS,
                TotalProviderExecutionTime = totalProviderTS,
                TotalServiceExecutionTime = totalServiceTS
            };

            this.PluginHost.UpdateElapsedTime(operTimingInfo);
        }

        /// <summary>
        /// Gives each property with a blank PropSetId the PropSetId of a returned property with the
        /// same PropId and the same data type name; if several match, the last one wins. Any
        /// exception is swallowed, so a failure leaves the remaining ids blank.
        /// </summary>
        private static void UpdatePropSetIdForNewCustomPropItems(List<FileProperty> propList, UpdateFilePropertiesServiceResult provResult)
        {
            try
            {
                foreach (var propItem in propList.Where(x => string.IsNullOrWhiteSpace(x.PropSetId)))
                {
                    foreach (var updatedProp in provResult.UpdatedFileProperties.Where(y => y.FileProperty.PropId.Equals(propItem.PropId) & y.FileProperty.PropertyDataType.ToString().Equals(propItem.PropDataType)))
                    {
                        propItem.PropSetId = updatedProp.FileProperty.PropSetId;
                    }
                }
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Reacts only to Value changes. Removing and reinserting the item at the same index makes
        /// the ObservableCollection raise remove and add notifications so the bound row redraws.
        /// The item is then marked Edited and the base class is told about the edit.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                var idx = FileProperties.IndexOf((FileProperty)sender);
                FileProperties.Remove((FileProperty)sender);
                FileProperties.Insert(idx, (FileProperty)sender);
                ((FileProperty)sender).Status = StatusEnum.Edited;
                this.OnItemEdited();
            }
        }

        /// <summary>
        /// The command is enabled only while IsFileNameSet is true; an exception is passed to
        /// HandleException and disables it.
        /// </summary>
        private bool CanCreateCustomProperty(object param)
        {
            try
            {
                return this.IsFileNameSet;
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
                return false;
            }
        }

        /// <summary>
        /// Does nothing without a file or when the dialog was not closed through ViewClose. Errors,
        /// such as a missing image file, go to HandleException and no item is added.
        /// </summary>
        private void OnCreateCustomProperty(object param)
        {
            try
            {
                if (string.IsNullOrEmpty(this.FileName))
                {
                    return;
                }

                CreateCustomPropertyViewModel viewModel = new CreateCustomPropertyViewModel(CustomPropertyOpenMode.Default);
                if (!ShowCreateCustomPropertyDialog(viewModel, "Create Custom Property", this.ParentView.ParentWindow))
                    return;

                var itemValue = GetCustomPropertyValue(viewModel);
                // The display name also serves as PropId. The empty PropSetId is filled in from
                // the provider's reply after a save. Starting as Edited lets "save edited items"
                // include the new property.
                var item = new FileProperty(
                    new JALVIREX.Service.Contracts.FileProperty
                    {
                        DisplayName = viewModel.DisplayName,
                        PropId = viewModel.DisplayName,
                        PropSetId = string.Empty,
                        PropertyDataType = viewModel.DataType,
                        Value = itemValue,
                    }, string.Empty) { Status = StatusEnum.Edited };

                // Subscribed like the loaded items so that later edits also reach
                // OnPropertyChanged.
                item.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
                this.FileProperties.Add(item);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
        }

        /// <summary>
        /// For non-image types, returns the entered value, or null when the null box is checked.
        /// </summary>
        public static object GetCustomPropertyValue(CreateCustomPropertyViewModel viewModel)
        {
            if (viewModel.DataType != DataTypeEnum.Image)
            {
                return viewModel.IsNullCheckedValue ? null : viewModel.Value;
            }
            else
            {
                // For images, three fixed choices give a null, an empty or a 100-byte array each
                // filled with 0x20. Any other text is treated as a file path and must exist, or an
                // exception is thrown.
                if (viewModel.ImageValue.Equals("<<null>>"))
                {
                    return new ImageData(null, "Disabled");
                }
                if (viewModel.ImageValue.Equals("Empty Byte Array"))
                {
                    return new ImageData(new byte[] { }, "(Local) Empty Byte Array");
                }
                if (viewModel.ImageValue.Equals("Junk Byte Array"))
                {
                    return new ImageData(Enumerable.Repeat((byte)0x20, 100).ToArray(), "(Local) Junk Byte Array");
                }
                if (!File.Exists(viewModel.ImageValue))
                {
                    throw (new Exception($"Cannot find an image file with name '{viewModel.ImageValue}'"));
                }
                return CreateImageData(viewModel.ImageValue);
            }
        }

        /// <summary>
        /// Reads the whole file into memory, using the length from FileInfo, and labels the source
        /// "(Local) " plus the path.
        /// </summary>
        public static ImageData CreateImageData(string imagePath)
        {
            FileInfo imageInfo = new FileInfo(imagePath);
            long imageFileLength = imageInfo.Length;
            using (BinaryReader br = new BinaryReader(new FileStream(imagePath, FileMode.Open, FileAccess.Read)))
            {
                Byte[] imageData = br.ReadBytes((int)imageFileLength);
                return new ImageData(imageData, "(Local) " + imagePath);
            }
        }

        /// <summary>
        /// Returns a snapshot list of the current items typed as IPluginViewData for the base
        /// class.
        /// </summary>
        protected override ICollection<IPluginViewData> GetDataSource()
        {
            return this.FileProperties.Select(x => x).ToList<IPluginViewData>();
        }

        /// <summary>
        /// Resets the error flag and replaces the collection with an empty one before the base
        /// class clears its own state.
        /// </summary>
        public override void ClearView()
        {
            HasAnyResultErrors = false;
            this.FileProperties = new ObservableCollection<FileProperty>();
            base.ClearView();
        }

        /// <summary>
        /// Saves every item in the list, edited or not.
        /// </summary>
        protected override async Task OnSaveAllItems()
        {
            await DoSaveFileProperties(this.FileProperties);
        }

        /// <summary>
        /// Saves only items whose Status is Edited, which includes new custom properties.
        /// </summary>
        protected override async Task OnSaveAllEditedItems()
        {
            await DoSaveFileProperties(this.FileProperties.Where(x => x.Status == StatusEnum.Edited));
        }

        /// <summary>
        /// Saves only the items the user has selected.
        /// </summary>
        protected override async Task OnSaveAllSelectedItems()
        {
            await DoSaveFileProperties(this.FileProperties.Where(x => x.IsSelected));
        }
        #endregion
        #endregion
    }
}
