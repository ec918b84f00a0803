/*
 * Header bar for a window, showing a title text, a logo, and menu, minimize, maximize, restore and
 * close buttons. Six dependency properties have change callbacks that call their CLR setters,
 * which store the value and then show, collapse or retext the matching element, so a binding and a
 * direct set end in the same update. Button clicks and a double-click on the header are forwarded
 * as parameterless events to whoever owns the window. Five glow wrappers, one per button, are
 * created in the constructor and released together in Dispose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Galvitix.Core.Client.Controls
{
    partial class WindowHeaderControl : IDisposable
    {
        #region Members

        /// <summary>
        /// Registered in the static constructor without a default value, so WPF uses the type's
        /// default: false for the Show properties and null for Title.
        /// </summary>
        private static readonly DependencyProperty TitleProperty;
        private static readonly DependencyProperty ShowMenuProperty;
        private static readonly DependencyProperty ShowLogoProperty;
        private static readonly DependencyProperty ShowCloseProperty;
        private static readonly DependencyProperty ShowMaximizeProperty;
        private static readonly DependencyProperty ShowMinimizeProperty;

        // readonlies
        private readonly StickyBitmapEffect m_menuButtonGlowEffect;
        /// <summary>
        /// Glow wrappers, one per button, each built with an outer glow of size 7; only the menu
        /// one is toggled from outside, through IsMenuOpen.
        /// </summary>
        private readonly StickyBitmapEffect m_closeButtonGlowEffect;
        private readonly StickyBitmapEffect m_restoreButtonGlowEffect;
        private readonly StickyBitmapEffect m_minimizeButtonGlowEffect;
        private readonly StickyBitmapEffect m_maximizeButtonGlowEffect;
        #endregion

        #region Events

        /// <summary>
        /// Each of these is raised by its button's click handler, except ChangeState, which a
        /// double-click on the header raises; none carries arguments.
        /// </summary>
        public event Action Close;
        public event Action Restore;
        public event Action Minimize;
        public event Action Maximize;
        public event Action OpenMenu;
        public event Action ChangeState;
        #endregion

        #region Constructors

        static WindowHeaderControl()
        {
            var titleMetadata = new PropertyMetadata(TitleChanged);
            var menuMetadata = new PropertyMetadata(ShowMenuChanged);
            var logoMetadata = new PropertyMetadata(ShowLogoChanged);
            var closeMetadata = new PropertyMetadata(ShowCloseChanged);
            var maximizeMetadata = new PropertyMetadata(ShowMaximizeChanged);
            var minimizeMetadata = new PropertyMetadata(ShowMinimizeChanged);
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(WindowHeaderControl), titleMetadata);
            ShowMenuProperty = DependencyProperty.Register("ShowMenu", typeof(bool), typeof(WindowHeaderControl), menuMetadata);
            ShowLogoProperty = DependencyProperty.Register("ShowLogo", typeof(bool), typeof(WindowHeaderControl), logoMetadata);
            ShowCloseProperty = DependencyProperty.Register("ShowClose", typeof(bool), typeof(WindowHeaderControl), closeMetadata);
            ShowMaximizeProperty = DependencyProperty.Register("ShowMaximize", typeof(bool), typeof(WindowHeaderControl), maximizeMetadata);
            ShowMinimizeProperty = DependencyProperty.Register("ShowMinimize", typeof(bool), typeof(WindowHeaderControl), minimizeMetadata);
        }

        public WindowHeaderControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because each Show setter touches a named element.
            // True differs from the false default, so each set also fires the change callback,
            // which calls the setter again with the same value.
            ShowMenu = true;
            ShowLogo = true;
            ShowClose = true;
            ShowMaximize = true;
            ShowMinimize = true;

            // The four window buttons glow DodgerBlue; the menu button's glow below is Orange.
            m_closeButtonGlowEffect = new StickyBitmapEffect(btnClose, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.DodgerBlue });
            m_maximizeButtonGlowEffect = new StickyBitmapEffect(btnMaximize, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.DodgerBlue });
            m_restoreButtonGlowEffect = new StickyBitmapEffect(btnRestore, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.DodgerBlue });
            m_minimizeButtonGlowEffect = new StickyBitmapEffect(btnMinimize, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.DodgerBlue });
            m_menuButtonGlowEffect = new StickyBitmapEffect(btnMenu, new OuterGlowBitmapEffect { GlowSize = 7, GlowColor = Colors.Orange });
        }
        #endregion

        #region Public members

        public bool IsMenuOpen
        {
            // Write-only and keeps no value of its own: it only enables or disables the menu
            // button's glow, so the caller has to set it each time the menu opens or closes.
            set { m_menuButtonGlowEffect.IsEnabled = value; }
        }

        public bool IsMaximized
        {
            set
            {
                // Write-only and not a dependency property: true shows Restore and collapses
                // Maximize, false does the reverse, so exactly one of the two is visible after
                // each set.
                if (value)
                {
                    btnRestore.Visibility = Visibility.Visible;
                    btnMaximize.Visibility = Visibility.Collapsed;
                }
                else
                {
                    btnRestore.Visibility = Visibility.Collapsed;
                    btnMaximize.Visibility = Visibility.Visible;
                }
            }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set
            {
                SetValue(TitleProperty, value);
                // The value is stored first and then copied into the text block, so GetValue and
                // the shown text agree after any set.
                txtTitle.Text = value;
            }
        }

        public bool ShowMenu
        {
            get { return (bool)GetValue(ShowMenuProperty); }
            set
            {
                SetValue(ShowMenuProperty, value);
                // Collapsed rather than Hidden, here and in the other Show setters, so a hidden
                // element takes no space in the header layout.
                if (value)
                    btnMenu.Visibility = Visibility.Visible;
                else
                    btnMenu.Visibility = Visibility.Collapsed;
            }
        }

        public bool ShowLogo
        {
            get { return (bool)GetValue(ShowLogoProperty); }
            set
            {
                SetValue(ShowLogoProperty, value);
                if (value)
                    imgLogo.Visibility = Visibility.Visible;
                else
                    imgLogo.Visibility = Visibility.Collapsed;
            }
        }

        public bool ShowClose
        {
            get { return (bool)GetValue(ShowCloseProperty); }
            set
            {
                SetValue(ShowCloseProperty, value);
                if (value)
                    btnClose.Visibility = Visibility.Visible;
                else
                    btnClose.Visibility = Visibility.Collapsed;
            }
        }

        public bool ShowMaximize
        {
            get { return (bool)GetValue(ShowMaximizeProperty); }
            set
            {
                SetValue(ShowMaximizeProperty, value);
                if (value)
                    btnMaximize.Visibility = Visibility.Visible;
                else
                    btnMaximize.Visibility = Visibility.Collapsed;
            }
        }

        public bool ShowMinimize
        {
            get { return (bool)GetValue(ShowMinimizeProperty); }
            set
            {
                SetValue(ShowMinimizeProperty, value);
                if (value)
                    btnMinimize.Visibility = Visibility.Visible;
                else
                    btnMinimize.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the title's foreground changes: white here and dim gray in Deactivate; the buttons
        /// keep their look.
        /// </summary>
        public void Activate()
        {
            txtTitle.Foreground = Brushes.White;
        }

        public void Deactivate()
        {
            txtTitle.Foreground = Brushes.DimGray;
        }
        #endregion

        #region Private methods

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {                                                                                     
            // Each click handler raises its event only if a handler is attached, so a click with
            // no listener does nothing.
            if (OpenMenu != null)
                OpenMenu();
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            if (Minimize != null)
                Minimize();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (Restore != null)
                Restore();
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (Maximize != null)
                Maximize();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (Close != null)
                Close();
        }

        private void WindowHeaderControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click raises ChangeState only while ShowMaximize is true, so a header whose
            // maximize button is turned off never asks for a state change this way.
            if (!ShowMaximize)
            {
                return;
            }

            if (ChangeState != null)
            {
                ChangeState();
            }
        }
        #endregion
        #region Dependency property changed handlers

        /// <summary>
        /// The cast holds because each callback is registered only on this type's properties; the
        /// setter's own SetValue stores an equal value, so no second callback follows.
        /// </summary>
        private static void TitleChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).Title = (string)args.NewValue;
        }

        private static void ShowMenuChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).ShowMenu = (bool)args.NewValue;
        }

        private static void ShowLogoChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).ShowLogo = (bool)args.NewValue;
        }

        private static void ShowCloseChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).ShowClose = (bool)args.NewValue;
        }

        private static void ShowMaximizeChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).ShowMaximize = (bool)args.NewValue;
        }

        private static void ShowMinimizeChanged(DependencyObject property, DependencyPropertyChangedEventArgs args)
        {
            ((WindowHeaderControl)property).ShowMinimize = (bool)args.NewValue;
        }
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Releases each of the five glow wrappers created in the constructor; the event
        /// subscriptions are not cleared here.
        /// </summary>
        public void Dispose()
        {
            m_menuButtonGlowEffect.Dispose();
            m_closeButtonGlowEffect.Dispose();
            m_restoreButtonGlowEffect.Dispose();
            m_minimizeButtonGlowEffect.Dispose();
            m_maximizeButtonGlowEffect.Dispose();
        }
        #endregion
    }
}
