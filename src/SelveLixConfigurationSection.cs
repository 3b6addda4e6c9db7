/*
 * Base for the application's configuration sections; it adds change notification and snapshot and
 * rollback through IEditableObject. BeginEdit serializes the whole section to XML once, CancelEdit
 * reloads the section from that XML and clears it, and EndEdit just drops it. Snapshot, Rollback
 * and Commit are public names for these three calls.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Xml;

namespace SelveLix.Common
{
    public abstract class SelveLixConfigurationSection : ConfigurationSection, IEditableObject, INotifyPropertyChanged
    {
        private String _backupXml;

        #region Concrete Implementations
        void IEditableObject.BeginEdit()
        {
            // Nested BeginEdit calls keep the first snapshot, so a rollback returns to the state
            // before the first call.
            if (_backupXml == null)
            {
                _backupXml = SerializeSection(this, SectionInformation.Name, ConfigurationSaveMode.Full);
            }
        }

        void IEditableObject.CancelEdit()
        {
            if (_backupXml != null)
            {
                // Reloading goes through the subclass DeserializeSection, so encrypted fields are
                // decrypted again exactly as on load.
                DeserializeSection(new XmlTextReader(new StringReader(_backupXml)));
                _backupXml = null;
            }
        }

        void IEditableObject.EndEdit()
        {
            _backupXml = null;
        }

        #endregion

        #region Public Wrapper Methods
        public void Snapshot()
        {
            (this as IEditableObject).BeginEdit();
        }

        public void Rollback()
        {
            (this as IEditableObject).CancelEdit();
        }

        public void Commit()
        {
            (this as IEditableObject).EndEdit();
        }
        #endregion

        #region INotifyImplementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler to a local before the null check means a handler removed between
            // the check and the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
