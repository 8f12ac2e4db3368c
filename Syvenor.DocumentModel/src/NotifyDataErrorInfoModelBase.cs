/*
 * Keeps validation messages for a model and reports them to a bound screen. Each property change
 * goes through NotifyOfPropertyChange, which runs Validate unless SuspendValidation is set.
 * Validate locks, asks the ValidateObject override for ValidationResults, and rebuilds the
 * per-property error dictionary, raising ErrorsChanged for each property it touches. The reader
 * methods (GetErrors, the list methods and the combined-string methods) all read that dictionary,
 * and HasErrors reports whether any entry holds a message.
 */
using Caliburn.Micro;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Syvenor.DocumentModel
{
    public  class NotifyDataErrorInfoModelBase : PropertyChangedBase, INotifyDataErrorInfo
    {

        /// <summary>
        /// Maps a property name to its messages. After a Validate pass, only properties that have
        /// at least one message keep an entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<string>> _modelErrors =
          new ConcurrentDictionary<string, List<string>>();

        /// <summary>
        /// Serializes Validate passes, so a background pass from ValidateAsync and a pass from a
        /// property change cannot rebuild the dictionary at the same time.
        /// </summary>
        private readonly object _lock = new object();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;



        /// <summary>
        /// Determines whether the object intance
        /// is currently being validated directly
        /// or as part of a parent
        /// object validation cycle
        /// </summary>
        public bool SuspendValidation { get; set; }


        void NotifyErrorsChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers nothing is raised. Handlers run on whichever thread called
            // Validate, which is a thread-pool thread when the call came from ValidateAsync.
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Determines whether the entire object and all properties are valid.
        /// 
        /// Use the GetCombinedEntityErrors() Method to retrieve a concatenated
        /// list of validation messages.
        /// </summary>
        public bool HasErrors => this._modelErrors.Any(kv => kv.Value != null && kv.Value.Count > 0);

        /// <summary>
        /// Retrieves the full list of errors as is
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public IEnumerable GetErrors(string propertyName)
        {
            List<string> errors = null;
            // Leaves errors null when the property has no entry, so a field without errors yields
            // null, not an empty list. A found list is the stored instance itself.
            _modelErrors.TryGetValue(propertyName, out errors);
            return errors;
        }


        /// <summary>
        /// Retrieve list of errors for a given property name as a string list
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public List<string> GetPropertyErrorList(string propertyName)
        {
            var errors = GetErrors(propertyName);
            if (errors == null)
                return new List<string>();

            // The cast always succeeds, because the dictionary only holds List<string> values.
            return errors as List<string>;
        }


        /// <summary>
        /// Retrieves a list of validationerrors for a given property name and returns
        /// a string string of all errors combined for the specified property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public string GetCombinedFieldError(string propertyName)
        {
            // For example, ["Required", "Too long"] becomes "Required,Too long", and a field with
            // no errors gives "".
            return string.Join(",", GetPropertyErrorList(propertyName));
        }

        /// <summary>
        /// Retrieves the full list of errors for the entire object as a list
        /// of strings.
        /// </summary>
        /// <returns></returns>
        public List<string> GetEntityErrorList()
        {

            // Flattens every field's messages into one list and drops duplicates, so a message
            // shared by two fields appears once.
            return _modelErrors?.SelectMany(v => v.Value).Distinct().ToList();
        }

        /// <summary>
        /// Returns a string list of all model errors on the object
        /// </summary>
        /// <returns></returns>
        public string GetCombinedEntityErrors()
        {
            var list = GetEntityErrorList();

            if (list == null || list.Count < 1)
                return "";

            // For example, messages A and B give "Errors: A\nB".
            return "Errors: " + string.Join("\n", list);

        }

        /// <summary>
        /// Notifies subscribers of property change and fires validation
        /// Notification is sent first, followed by validation
        /// </summary>
        /// <param name="propertyName">The property that was updated</param>
        public override void NotifyOfPropertyChange(string propertyName = null)
        {
            // Subscribers hear of the change first. Every unsuspended change then revalidates the
            // whole object, not just the named property.
            base.NotifyOfPropertyChange(propertyName);

            // don't fire for explicitly suspended validation
            if (!SuspendValidation)
                Validate();
        }


        public Task ValidateAsync()
        {
            // Runs the same locked Validate on the thread pool. The task completes once the error
            // dictionary has been rebuilt.
            return Task.Run(() => Validate());
        }



        /// <summary>
        /// Validates all business object rules and persists the
        /// messages in the ModelErrors collection.
        /// 
        /// To return errors override the ValidateObject() method and
        /// not Validate() directly.
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            lock (_lock)
            {
                var validationContext = new ValidationContext(this, null);
                var validationResults = new List<ValidationResult>();

                // The base ValidateObject adds nothing, so without an override every pass clears
                // all stored errors.
                ValidateObject(validationContext, validationResults, true);

                // Only remove errors for fields that no longer have validation results
                // rather than clearing all errors at once

                // iterate each ModelErrors entry
                foreach (var kv in _modelErrors.ToList())
                {
                    // And we'll start by clearing out any errors for properties
                    // That had existing errors but no longer should have errors
                    if (validationResults.All(r => r.MemberNames.All(m => m != kv.Key)))
                    {
                        // remove the dictionary entry
                        List<string> errors;
                        // An entry is dropped only when no result names its key. For example, with
                        // entries Name and Age and new results only for Age, Name is removed here
                        // and Age is replaced below.
                        _modelErrors.TryRemove(kv.Key, out errors);

                        NotifyErrorsChanged(kv.Key);
                    }
                }


                // create a group of validation rules by field name
                var errorsByPropertyName = from r in validationResults
                                           from m in r.MemberNames
                                           group r by m into g
                                           select g;

                // for each field that had validation rules then
                // update the _modelErrors structure
                foreach (var prop in errorsByPropertyName)
                {
                    // A result that lists no member names is in no group, so its message is never
                    // stored.
                    var messages = prop.Select(r => r.ErrorMessage).ToList();
                    if (_modelErrors.ContainsKey(prop.Key))
                    {
                        List<string> errs;
                        // The old list is removed and a new one added rather than edited, so a
                        // list a caller got earlier from GetErrors keeps its old messages.
                        _modelErrors.TryRemove(prop.Key, out errs);
                    }

                    _modelErrors.TryAdd(prop.Key, messages);

                    // Raised for every property that still has errors, even when its messages are
                    // unchanged.
                    NotifyErrorsChanged(prop.Key);
                }
            }
            // Read after the lock is released, so a concurrent pass may already have changed the
            // dictionary.
            return HasErrors;
        }


    /// <summary>
    /// This method is called during validation and should perform
    /// validation code against the object and add any failures
    /// to the validationResults list.
    /// </summary>
    /// <param name="validationContext"></param>
    /// <param name="validationResults"></param>
    /// <returns></returns>
    protected virtual bool ValidateObject(ValidationContext validationContext, List<ValidationResult> validationResults,
      bool validateAllProperties)
        {
            // Overrides add failures to validationResults. Validate ignores this return value.
            return true;
        }



    }
}
