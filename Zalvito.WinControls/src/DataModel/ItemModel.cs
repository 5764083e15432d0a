/*
 * Holds bindable data for items shown in lists and trees: a header, an icon, a description, two
 * visibility values, a command and a stored can-execute flag. Every setter returns early when the
 * new value equals the current one, and otherwise stores it and raises PropertyChanged through
 * NotifyPropertyChangedBase, so bound views refresh only on real changes. TreeViewItemModel builds
 * on ListItemModel and adds a replaceable collection of child items, which lets items nest into a
 * tree.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace Zalvito.WinControls.DataModel
{
    public class ItemModel : NotifyPropertyChangedBase,IItemModel,ICommandItemModel
    {

        #region Overrides

        /// <summary>
        /// Returns a string representation of the current object that
        /// is used to describe the category.
        /// </summary>
        /// <returns>A string that describes the current object.</returns>
        public override string ToString()
        {
            // A null header yields an empty string instead of null; any other header is shown
            // through its own ToString, so a header of 42 displays as 42.
            if (this.Header != null)
                return this.Header.ToString();
            else
                return "";
        }

        #endregion Overrides

        #region Properties
        private object _icon;

        public object Icon
        {
            get { return _icon; }
            set
            {
                // On object this is a reference comparison, so two separately boxed equal values,
                // such as two boxed 5s, count as different and still raise the event.
                if (_icon == value)
                    return;
                _icon = value;
                RaisePropertyChanged(StringDecryptor.Decrypt(4236));
            }
        }


        private object _category;

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>The category.</value>
        public object Header
        {
            get { return this._category; }
            set
            {
                // Setting the header also changes what ToString returns, but only this property's
                // change event is raised.
                if (this._category == value)
                    return;
                this._category = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(8646));
            }
        }

        private string _discription;
        public string Discription
        {
            get { return this._discription; }
            set
            {
                // String equality compares contents, so assigning an equal string built elsewhere
                // raises nothing.
                if (this._discription == value)
                    return;
                this._discription = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(9966));
            }
        }

        private Visibility _iconPointerVisibility;

        public Visibility IconVisibility
        {
            get { return this._iconPointerVisibility; }
            set
            {
                if (this._iconPointerVisibility == value)
                    return;
                this._iconPointerVisibility = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(9992));
            }
        }

        /// <summary>
        /// The constructor does not set this field, so HeaderVisibility starts at the enum default,
        /// Visible.
        /// </summary>
        private Visibility _categoryPointerVisibility;

        public Visibility HeaderVisibility
        {
            get { return this._categoryPointerVisibility; }
            set
            {
                if (this._categoryPointerVisibility == value)
                    return;
                this._categoryPointerVisibility = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(10024));
            }
        }

        private ICommand _command;
        public ICommand Command
        {
            get { return this._command; }
            set
            {
                if (this._command == value)
                    return;
                this._command = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(10060));
            }
        }

        /// <summary>
        /// This flag is stored on its own: it is not derived from Command, and assigning a new
        /// Command leaves it unchanged.
        /// </summary>
        private bool _canExecuteCommand;
        public bool CanExecuteCommand
        {
            get { return this._canExecuteCommand; }
            set
            {
                if (this._canExecuteCommand == value)
                    return;
                this._canExecuteCommand = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(10078));
            }
        }

        #endregion //Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemModel"/> class.
        /// </summary>
        public ItemModel()
        {
            // The icon starts hidden until IconVisibility is set, while the header stays visible.
            _iconPointerVisibility = Visibility.Collapsed;
        }

        #endregion Constructors
    }

    public class TreeViewItemModel : ListItemModel, ITreeViewItemModel,IListItemModel,IItemModel,ICommandItemModel
    {
        #region Properties

        /// <summary>
        /// Null until assigned. The setter raises a change only when a different collection
        /// instance is supplied; adds and removes inside the collection are reported by the
        /// ObservableCollection itself, not by this property.
        /// </summary>
        private ObservableCollection<ITreeViewItemModel> _children;
        public ObservableCollection<ITreeViewItemModel> Children
        {
            get { return _children; }
            set
            {
                if (_children == value)
                    return;
                _children = value;
                this.RaisePropertyChanged(StringDecryptor.Decrypt(10116));

            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItemModel"/> class.
        /// </summary>
        public TreeViewItemModel()
        {
        }

        #endregion Constructors

    }
}
