/*
 * Base for the editor of one name block. It holds the block's rule, its original value and its
 * edited value. Setting Value clears its errors and reports the change to the owner's callback.
 * Validate runs the presence, data-type and length checks, records their errors through AddError,
 * and sets IsBlockInvalid. Subclasses supply only the data-type check.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public abstract class NameBlockEditorViewModel : NotifyDataErrorInfoBase
    {
        private readonly Action<NameBlockEditorViewModel> _onBlockNameChangedCallback;
        protected readonly Action<object, Exception> _onExceptionCallback;
        /// <summary>
        /// Kept so Reset can restore the value the block had when it was parsed from the file name.
        /// </summary>
        private readonly string _blockValueOriginal;
        private string _valueEdited;
        private readonly NameBlockRule _nameBlockRule;
        protected readonly string _delimiter;

        public string Name { get { return _nameBlockRule.Name; } }
        public string Description => _nameBlockRule.Description;
        public string Type => _nameBlockRule.Type;
        public bool IsOptional => _nameBlockRule.Optional;
        public int? MaxLength => _nameBlockRule.MaxLength;
        public int? MinLength => _nameBlockRule.MinLength;
        public int? Length => _nameBlockRule.Length;
        public string DefaultValue => _nameBlockRule.DefaultValue;

        /// <summary>
        /// Reads are trimmed, so "  AB " reads as "AB" and a whitespace-only value reads as empty.
        /// </summary>
        public string Value {
            get
            {
                return _valueEdited.Trim();
            }

            set
            {
                // The comparison uses the untrimmed text, so adding only spaces still counts as a
                // change and calls back.
                if (SetField(ref _valueEdited, value))
                {
                    // Errors are cleared before the callback, so the owner's Validate call records
                    // only the current errors.
                    ClearErrors(nameof(Value));
                    _onBlockNameChangedCallback.Invoke(this);
                }
            }
        }

        public bool IsBlockInvalid { get; private set; }

        protected NameBlockEditorViewModel(
            string blockValue,
            string delimiter,
            NameBlockRule blockRule,
            Action<NameBlockEditorViewModel> onBlockNameChangedCallBack,
            Action<object, Exception> onExceptionCallback)
        {
            blockValue.IsNotNull(nameof(blockValue));
            delimiter.IsNotNullOrWhitespace(nameof(delimiter));
            blockRule.IsNotNull(nameof(blockRule));
            onBlockNameChangedCallBack.IsNotNull(nameof(onBlockNameChangedCallBack));
            onExceptionCallback.IsNotNull(nameof(onExceptionCallback));

            _nameBlockRule = blockRule;
            _delimiter = delimiter;
            _blockValueOriginal = blockValue;
            _valueEdited = blockValue;
            _onBlockNameChangedCallback = onBlockNameChangedCallBack;
            _onExceptionCallback = onExceptionCallback;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||: an empty optional value passes, any non-whitespace
        /// value passes, and everything else gets the ValueRequired error.
        /// </summary>
        protected bool ValidateHasValue()
        {
            if (string.IsNullOrEmpty(Value) && IsOptional || !string.IsNullOrEmpty(Value) && !string.IsNullOrWhiteSpace(Value))
            {
                return true;
            }

            AddError(nameof(Value), Resources.ValueRequired);
            return false;
        }

        /// <summary>
        /// With Length 3, "AB" fails and gets the character-length error carrying 3.
        /// </summary>
        protected virtual bool ValidateFixedLength()
        {
            if (!Length.HasValue || Value.Length == Length.Value)
            {
                return true;
            }

            AddError(nameof(Value), string.Format(CultureInfo.CurrentCulture, Resources.Value_CharacterLength, Length.GetValueOrDefault()));
            return false;
        }

        /// <summary>
        /// Adds an error when MinLength and MaxLength are not both set, but Validate calls this
        /// only when both are set. With range 2 to 4, "ABC" passes and "ABCDE" fails.
        /// </summary>
        protected virtual bool ValidateInRange()
        {
            bool IsRangeConfigured()
            {
                return MinLength.HasValue && MaxLength.HasValue;
            }

            bool IsValueInRange()
            {
                return Value.Length >= MinLength.GetValueOrDefault() && Value.Length <= MaxLength.GetValueOrDefault();
            }

            if (IsRangeConfigured() && IsValueInRange())
            {
                return true;
            }

            AddError(nameof(Value), string.Format(CultureInfo.CurrentCulture, Resources.ValidateInRange, MinLength.GetValueOrDefault(), MaxLength.GetValueOrDefault()));
            return false;
        }

        protected abstract bool ValidateDataType();

        /// <summary>
        /// Presence and data type are always both checked, so their errors build up together. A
        /// fixed Length takes precedence over a Min/Max range. After an exception this returns
        /// false and leaves IsBlockInvalid as it was.
        /// </summary>
        public virtual bool Validate()
        {
            try
            {
                // An empty optional block is valid and skips the remaining checks.
                if (string.IsNullOrWhiteSpace(Value) && IsOptional)
                {
                    IsBlockInvalid = false;
                    return true;
                }

                var isHasValue = ValidateHasValue();
                var isValidDataType = ValidateDataType();
                var isValidLengthOrIsInRange = true;

                if (Length.HasValue)
                {
                    isValidLengthOrIsInRange = ValidateFixedLength();
                }
                else if (MinLength.HasValue && MaxLength.HasValue)
                {
                    isValidLengthOrIsInRange = ValidateInRange();
                }

                IsBlockInvalid = !(isHasValue && isValidLengthOrIsInRange && isValidDataType);

                return !IsBlockInvalid;
            }
            catch (Exception exception)
            {
                _onExceptionCallback.Invoke(this, exception);
            }

            return false;
        }

        /// <summary>
        /// Goes through the Value setter, so it can report a change to the owner before the errors
        /// are cleared.
        /// </summary>
        public void Reset()
        {
            Value = _blockValueOriginal;
            ClearErrors(nameof(Value));
        }
    }
}
