/*
 * Holds one source computer name paired with an optional target name, serialized as a data
 * contract and reporting each property change through INotifyPropertyChanged. The constructors
 * require a non-blank source, while the target setter accepts null or a name that
 * IsValidComputerName accepts and throws ArgumentException otherwise, leaving the stored target
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using Ixvelor.Migrate7.InjectionMapper.Properties;
using Ixvelor.Migrate7.InjectionMapper.Utilities;
namespace Ixvelor.Migrate7.InjectionMapper.Model {

    [DataContract(Namespace = "http://ixvelor.com/schemas/mappingfile/2011/5", Name = "ComputerMapping")]
    public class ComputerMapping : INotifyPropertyChanged {

        #region Instance fields

        /// <summary>
        /// Excluded so the serializer reads and writes these values through the properties, which
        /// means a loaded target name passes through the same setter validation as an assigned one.
        /// </summary>
        [IgnoreDataMember]
        string _sourceComputer;
        [IgnoreDataMember]
        string _targetComputer;

        #endregion
        #region Constructors and Destructor

        public ComputerMapping(string sourceComputer)
            : this(sourceComputer, null) { }

        public ComputerMapping(string sourceComputer, string targetComputer) {
            // Whitespace-only text counts as missing, so "  " throws here as well as null, both as
            // ArgumentNullException.
            if(string.IsNullOrWhiteSpace(sourceComputer)) {
                throw new ArgumentNullException("sourceComputer");
            }
            SourceComputer = sourceComputer;
            // Null leaves the mapping without a target; a non-null name is validated by the setter
            // and can throw from the constructor.
            TargetComputer = targetComputer;
        }

        #endregion
        #region Properties

        [IgnoreDataMember]
        public bool HasTargetComputer {
            // Blank text counts as no target, the same rule the constructor applies to the source.
            get { return !string.IsNullOrWhiteSpace(TargetComputer); }
        }

        [DataMember(IsRequired = true)]
        public string SourceComputer {
            get { return _sourceComputer; }
            set {
                _sourceComputer = value;
                RaisePropertyChanged("SourceComputer");
            }
        }

        [DataMember]
        public string TargetComputer {
            get { return _targetComputer; }
            set {
                if(value == null) {
                    _targetComputer = value;
                    RaisePropertyChanged("TargetComputer");
                } else {
                    // Both valid outcomes store and notify; the two rejecting outcomes throw
                    // before assignment, so the previous value and listeners stay as they were.
                    switch(value.IsValidComputerName()) {
                        case(ValidationResult.Valid):
                        case(ValidationResult.ValidWithUnicode):
                            _targetComputer = value;
                            RaisePropertyChanged("TargetComputer");
                            break;
                        case(ValidationResult.TooLong):
                            throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, Resources.ComputerMapping_TargetNameTooLong, value));
                        case(ValidationResult.InvalidCharacters):
                            throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, Resources.ComputerMapping_TargetNameInvalid, value));
                    }
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler localHandler = PropertyChanged;
            if(localHandler != null) {
                localHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
