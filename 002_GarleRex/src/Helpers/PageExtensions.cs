/*
 * Answers modal questions about pages: whether a given page is on its own navigation's modal
 * stack, and whether the app's main page has anything pushed modally.
 */
using System.Linq;
using Xamarin.Forms;

namespace GarleRex.Helpers
{
    public static class PageExtensions
    {
        public static bool IsModal(this Page page)
        {
            if (page == null)
            {
                return false;
            }

            for (int i = 0; i < page.Navigation.ModalStack.Count(); i++)
            {
                // Uses reference equality, so only that exact page instance counts.
                if (page == page.Navigation.ModalStack[i])
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsApplicationCurrentPageModal()
        {
            return Application.Current.MainPage != null && Application.Current.MainPage.Navigation.ModalStack.Count() > 0;
        }
    }
}
