/*
 * Splits a file name into blocks by a delimiter and gives each block an editor chosen by its rule
 * type. The editors are then validated, and the edited file name is rebuilt from their values plus
 * the original extension. Each editor gets OnBlockNameChanged as its change callback. On each
 * block edit that callback rebuilds the name, revalidates the changed block, recomputes the
 * overall invalid flag and notifies the owner. Errors raised during that pass go to the exception
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public class FileNameEditorViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Invoked after every block edit so the owner can re-read IsFileNameInvalid and the
        /// rebuilt name.
        /// </summary>
        private readonly Action<FileNameEditorViewModel> _onValidationStateChangedCallback;
        private readonly Action<object, Exception> _onExceptionCallback;
        private readonly ILargeListItemSearch _largeListSearch;
        private readonly string _delimiter;
        /// <summary>
        /// Includes the dot, or is empty when the name has none; ReBuildName appends it after the
        /// blocks.
        /// </summary>
        private readonly string _fileExtension;
        private bool _isFileNameInvalid;
        private string _fileNameEdited;
        private RenameStatus _renameStatus;
        /// <summary>
        /// One editor per rule, in rule order, so block position in the name matches rule position.
        /// </summary>
        public ObservableCollection<NameBlockEditorViewModel> Blocks { get; } = new ObservableCollection<NameBlockEditorViewModel>();

        public string ParentDirectory { get; }

        public string FileNameOriginal { get; }

        public string FileNameEdited
        {
            get => _fileNameEdited;
            set => SetField(ref _fileNameEdited, value);
        }
        
        /// <summary>
        /// Computed, so it has no change notification of its own; OnBlockNameChanged raises it by
        /// hand.
        /// </summary>
        public bool IsFileNameDirty => FileNameOriginal != FileNameEdited;

        public bool IsFileNameInvalid
        { 
            get => _isFileNameInvalid;
            set => SetField(ref _isFileNameInvalid, value);
        }

        public RenameStatus RenameStatus
        {
            get => _renameStatus;
            set => SetField(ref _renameStatus, value);
        }

        public FileNameEditorViewModel(
            string file,
            string delimiter,
            IEnumerable<NameBlockRule> blocks,
            ILargeListItemSearch largeListSearch,
            Action<FileNameEditorViewModel> onValidationStateChangedCallback,
            Action<object, Exception> onExceptionCallback)
        {
            // The exception callback is not checked here, but each block editor's base constructor
            // rejects it when null.
            file.IsNotNullOrWhitespace(nameof(file));
            delimiter.IsNotNullOrWhitespace(nameof(delimiter));
            blocks.IsNotNull(nameof(blocks));
            onValidationStateChangedCallback.IsNotNull(nameof(onValidationStateChangedCallback));

            if (!blocks.Any())
            {
                throw new ArgumentException("Empty block rule fields", nameof(blocks));
            }

            _largeListSearch = largeListSearch;

            _delimiter = delimiter;

            var fileName = Path.GetFileName(file);

            // Must be set before CreateBlockEditorViewModels, which strips it from the name before
            // splitting.
            _fileExtension = GetFileExtension(fileName);

            _onValidationStateChangedCallback = onValidationStateChangedCallback;
            _onExceptionCallback = onExceptionCallback;

            FileNameOriginal = fileName;

            // Path.GetDirectoryName returns null for a root path, which is rejected here.
            ParentDirectory = Path.GetDirectoryName(file) ?? throw new ArgumentException("Failed to retrieve directory for file : " + file);

            CreateBlockEditorViewModels(fileName, delimiter, blocks);

            // Assigned to the field, not the property, so no change notification is raised during
            // construction.
            _fileNameEdited = ReBuildName();
        }

        /// <summary>
        /// Takes everything from the last dot on, for example "report.v2.pdf" gives ".pdf"; a name
        /// without a dot gives an empty string.
        /// </summary>
        private static string GetFileExtension(string fileName)
        {
            if (!fileName.Contains("."))
            {
                return string.Empty;
            }

            return fileName.Substring(fileName.LastIndexOf('.'));
        }

        /// <summary>
        /// Blocks are matched to rules by position. For "AB-12-X.dwg" with "-" and three rules, the
        /// values are "AB", "12" and "X". Rules beyond the split parts get an empty value, and
        /// parts beyond the rules are not used.
        /// </summary>
        private void CreateBlockEditorViewModels(string fileName, string delimiter, IEnumerable<NameBlockRule> fields)
        {
            var blockValues = (string.IsNullOrEmpty(_fileExtension) ? fileName : fileName.Replace(_fileExtension, string.Empty))
                .Split(new[] {delimiter}, StringSplitOptions.None);

            var index = 0;

            foreach (NameBlockRule blockRule in fields)
            {
                var namePartEditor = CreateBlockEditrViewModelForBlock(blockValues.Length > index ? blockValues[index] : string.Empty, delimiter, blockRule);

                namePartEditor.Validate();

                Blocks.Add(namePartEditor);

                index++;
            }

            // Computed from the validation above before empty blocks are reset, so the reset below
            // does not change this flag.
            IsFileNameInvalid = Blocks.Any(f => f.IsBlockInvalid);

            // Reset clears the validation errors of empty blocks.
            Blocks.Where(field => string.IsNullOrEmpty(field.Value)).ToList().ForEach(field => field.Reset());
        }

        private NameBlockEditorViewModel CreateBlockEditrViewModelForBlock(string blockName, string delimiter,
            NameBlockRule blockRule)
        {
            // Matching is case-sensitive. Unknown types, and LARGELIST rules that are not
            // LargeListNameBlockRule, get a string editor.
            switch (blockRule.Type)
            {
                case "STRING":
                    return new StringBlockEditorViewModel(blockName, delimiter, blockRule, OnBlockNameChanged, _onExceptionCallback);
                case "TEXT":
                    return new TextBlockEditorViewModel(blockName, delimiter, blockRule, OnBlockNameChanged, _onExceptionCallback);
                case "DIGIT":
                    return new DigitBlockEditorViewModel(blockName, delimiter, blockRule, OnBlockNameChanged, _onExceptionCallback);
                case "ENUM":
                    return new EnumBlockEditorViewModel(blockName, delimiter, blockRule, OnBlockNameChanged, _onExceptionCallback);
                case "LARGELIST" when blockRule is LargeListNameBlockRule largeListBlockRule:
                    return new LargeListBlockEditorViewModel(blockName, delimiter, largeListBlockRule, _largeListSearch, OnBlockNameChanged, _onExceptionCallback);
                default:
                    return new StringBlockEditorViewModel(blockName, delimiter, blockRule, OnBlockNameChanged, _onExceptionCallback);
            }
        }

        /// <summary>
        /// The order matters: the name is rebuilt first, then the block is validated, then the
        /// aggregate flag is computed from every block, and only then is the owner told.
        /// </summary>
        private void OnBlockNameChanged(NameBlockEditorViewModel namePartEditor)
        {
            try
            {
                FileNameEdited = ReBuildName();

                namePartEditor.Validate();

                IsFileNameInvalid = Blocks.Any(f => f.IsBlockInvalid);

                InvokePropertyChangedEvent(nameof(IsFileNameDirty));

                _onValidationStateChangedCallback.Invoke(this);
            }
            catch (Exception exception)
            {
                _onExceptionCallback.Invoke(this, exception);
            }
        }

        /// <summary>
        /// Empty blocks are skipped, and the delimiter goes before every non-empty block except the
        /// one at index 0. Blocks "AB", "" and "C" with "-" and ".dwg" give "AB-C.dwg": index 1 is
        /// skipped, and index 2 adds "-" then "C".
        /// </summary>
        private string ReBuildName()
        {
            StringBuilder builder = new StringBuilder();

            for (var index = 0; index < Blocks.Count; index++)
            {
                var namePart = Blocks[index].Value;

                if (string.IsNullOrEmpty(namePart))
                {
                    continue;
                }

                if (index > 0)
                {
                    builder.Append(_delimiter);
                }
                
                builder.Append(namePart);
            }

            if (!string.IsNullOrEmpty(_fileExtension))
            {
                builder.Append(_fileExtension);
            }

            return builder.ToString();
        }

        public string Error { get; internal set; }
    }
}
