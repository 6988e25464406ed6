/*
 * Bindable menu entry holding its display text, its entry type and the view model type to show
 * when it is chosen.
 */
using System;
using GarleRex.Enumerations;
using Xamarin.Forms;

namespace GarleRex.Models
{
    public class MenuItem : BindableObject
    {
        string _menuText;
        MenuItemType _menuItemType;
        Type _viewModelToLoad;

        public MenuItemType MenuItemType
        {
            get { return _menuItemType; }
            // Each setter raises the change even when the value is unchanged, and passes the name
            // as a literal that has to be kept in step if the property is renamed.
            set
            {
                _menuItemType = value;
                OnPropertyChanged("MenuItemType");
            }
        }

        public string MenuText
        {
            get { return _menuText; }
            set
            {
                _menuText = value;
                OnPropertyChanged("MenuText");
            }
        }

        public Type ViewModelToLoad
        {
            get { return _viewModelToLoad; }
            set
            {
                _viewModelToLoad = value;
                OnPropertyChanged("ViewModelToLoad");
            }
        }
    }
}
