/*
 * Runs a floating preview window that shows one picture at a time and reacts to the preview
 * control's buttons, menus and keys by switching sizes, downloading, saving, copying, sharing,
 * favoriting and setting the wallpaper. PreviewPicture is the entry point. It detaches the
 * previous picture, shows a downloaded thumbnail at once, picks the biggest already-downloaded
 * size above the preview size, and starts a background download of the largest size, which
 * replaces the shown size on completion unless the user changed size or dragged first. Handlers
 * share the current picture and size (m_picture, m_size) and two flags that choose the fallback
 * when a bitmap cannot be decoded or a download fails. Window bounds, stretch, always-on-top and
 * details-expanded settings are read at construction and written back by Shutdown and on window
 * state changes. Next, Previous, Closed and Search are raised for the owner to act on.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Cache;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Windows;

using Galvitix.Core.Web.WebService.Logs;
using Galvitix.Core.Client.Utils;
using Galvitix.Core.Controllers.Menus;
using Galvitix.Core.Favorites;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

using Clipboard = System.Windows.Forms.Clipboard;
using DataFormats = System.Windows.Forms.DataFormats;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DragDrop = System.Windows.DragDrop;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using Forms = System.Windows.Forms;
using Screen = System.Windows.Forms.Screen;
using Image = System.Windows.Controls.Image;
using Size = Galvitix.Core.Pictures.Size;
using MessageBox = Galvitix.Core.Client.Controls.MessageBox;
using MessageBoxButton = Galvitix.Core.Client.Controls.MessageBoxButton;

namespace Galvitix.Core.Controllers.Controls
{
    internal class PreviewController : ControllerBase
    {
        #region Private Members

        /// <summary>
        /// Set by PreviewPicture before the first real size is requested. It is cleared after the
        /// next bitmap attempt or after a failed download. While it is set, a failure on a remote
        /// picture falls back to the thumbnail size instead of the failure image.
        /// </summary>
        private bool m_tryingToShowFirstSize;
        /// <summary>
        /// Becomes true only after a Save As completes its copy, and a failed Save As copy sets it
        /// back to false. While it is true, Save (button or Ctrl+S) copies silently into the
        /// remembered folder instead of opening the dialog.
        /// </summary>
        private bool m_wasSaveDialogDisplayed;
        /// <summary>
        /// True while the background download of the largest size should replace the displayed size
        /// when it finishes. It is cleared by a manual size change, by a drag, or by the completion
        /// handler itself.
        /// </summary>
        private bool m_tryingToShowLargestSize;

        private Picture m_picture;
        /// <summary>
        /// Size currently displayed; Size.None when none is selected. Most actions index
        /// m_picture[m_size] and treat a null entry as nothing to act on.
        /// </summary>
        private Size m_size = Size.None;
        /// <summary>
        /// Size chosen by PreviewPicture. SetBitmapImageOnControl falls back to it when the largest
        /// size fails to decode.
        /// </summary>
        private Size m_firstSize = Size.None;
        private Size m_largestSize = Size.None;

        /// <summary>
        /// Last bitmap created successfully, frozen. Save, SaveAs and drag and drop take the source
        /// file path from its URI, and email sharing passes it on.
        /// </summary>
        private BitmapImage m_bitmapImage;

        /// <summary>
        /// m_detailsChangedLock serializes the details updates made by PreviewPicture and
        /// Picture_DetailsChanged. m_setBitmapImageLock serializes bitmap creation and the fallback
        /// chosen on failure.
        /// </summary>
        private readonly object m_detailsChangedLock = new object();
        private readonly object m_setBitmapImageLock = new object();

        private readonly CustomWindow m_previewWindow;
        private readonly PreviewControl m_previewControl;
        private readonly FavoritesMenuController m_favoritesMenuController;
        private readonly CopyLinkMenuController m_copyLinkMenuController;
        private readonly ShareMenuController m_shareMenuController;
        /// <summary>
        /// Created anew on each menu open and set to null again when that menu closes.
        /// </summary>
        private PreviewMenuController m_previewMenuController;
        private readonly SendEmailController m_sendEmailController;
        /// <summary>
        /// Provider-specific handler, replaced on every PreviewPicture call. It is null when the
        /// factory returns none for the provider type.
        /// </summary>
        private ProviderPicturePreviewEventsHandler m_previewEventsHandler;

        /// <summary>
        /// Next and Previous come from the control's buttons and the arrow keys. Closed is raised
        /// by Hide and CloseWindow. Search forwards a provider search together with the current
        /// picture's provider type.
        /// </summary>
        public event Action Next;
        public event Action Closed;
        public event Action Previous;
        public event Action<ProviderSearchOptions, ProviderType> Search;

        #endregion

        #region Constructor

        public PreviewController()
        {
            // The menu controllers are created first because their menus are passed into the
            // PreviewControl constructor.
            m_favoritesMenuController = new FavoritesMenuController();

            m_copyLinkMenuController = new CopyLinkMenuController();
            m_copyLinkMenuController.CopyImageToClipboard += CopyLinkMenuController_CopyImageToClipboard;

            m_shareMenuController = new ShareMenuController();
            m_shareMenuController.ShareViaEmail += ShareMenuController_ShareViaEmail;

            m_sendEmailController = new SendEmailController();


            m_previewControl = new PreviewControl(m_favoritesMenuController.FavoritesMenu,
                                                  m_copyLinkMenuController.CopyLinkMenu,
                                                  m_shareMenuController.ShareMenu);
            // The control starts in its floating layout. PreviewWindow_StateChanging later
            // switches between MaximizeControl and FloatControl.
            m_previewControl.FloatControl();
            m_previewControl.StretchImage = AppSettings.Preview.StretchImage;
            m_previewControl.IsPictureDetailsExpanded = AppSettings.Preview.IsPictureDetailsExpanded;
            m_previewControl.Save += PreviewControl_Save;
            m_previewControl.SaveAs += PreviewControl_SaveAs;
            m_previewControl.Next += PreviewControl_Next;
            m_previewControl.OpenPicture += PreviewControl_OpenPicture;
            m_previewControl.OpenPictureUrl += PreviewControl_OpenPictureUrl;
            m_previewControl.OpenPicturePurchaseUrl += PreviewControl_OpenPicturePurchaseUrl;
            m_previewControl.OpenOwnerUrl += PreviewControl_OpenOwnerUrl;
            m_previewControl.OpenAlbumUrl += PreviewControl_OpenAlbumUrl;
            m_previewControl.OpenLicenseUrl += PreviewControl_OpenLicense;
            m_previewControl.OpenCopyrightUrl += PreviewControl_OpenCopyright;
            m_previewControl.Previous += PreviewControl_Previous;
            m_previewControl.Favorites += PreviewControl_Favorites;
            m_previewControl.Lightbox += PreviewControl_Lightbox;
            m_previewControl.FavoritesMenuOpening += PreviewControl_FavoritesMenuOpening;
            m_previewControl.DoDragDrop += PreviewControl_DoDragDrop;
            m_previewControl.ChangeSize += PreviewControl_ChangeSize;
            m_previewControl.SetAsWallpaper += PreviewControl_SetAsWallpaper;
            m_previewControl.CopyLink += PreviewControl_CopyLink;
            m_previewControl.CopyLinkMenuOpening += PreviewControl_CopyLinkMenuOpening;
            m_previewControl.ShareViaEmail += PreviewControl_ShareViaEmail;
            m_previewControl.ShareMenuOpening += PreviewControl_ShareMenuOpening;
            m_previewControl.OpenPictureTag += PreviewControl_OpenPictureTag;
            // Hands the control to the base class through its Control property; OnOpenMenu later
            // reads it back from there.
            Control = m_previewControl;


            // The host window keeps this controller's control as its content and is reused for
            // every picture, being hidden rather than rebuilt.
            m_previewWindow = new CustomWindow();
            m_previewWindow.Icon = BitmapFrame.Create(ImageUtil.GetUri(Utils.Image.Icon));
            m_previewWindow.Title = "Plus! Image - Preview";
            m_previewWindow.Width = AppSettings.Preview.Width;
            m_previewWindow.Height = AppSettings.Preview.Height;
            m_previewWindow.Content = m_previewControl;
            m_previewWindow.Topmost = AppSettings.Preview.IsAlwaysOnTop;
            // Keeps the window from being resized below 300 by 300.
            m_previewWindow.MinWidth = 300;
            m_previewWindow.MinHeight = 300;
            m_previewWindow.ResizeMode = ResizeMode.CanResize;
            m_previewWindow.ShowInAltTab = true;
            m_previewWindow.ShowInTaskbar = true;
            m_previewWindow.SizeToContent = SizeToContent.Manual;
            // The window's keys, activation, state changes and close request all route back into
            // this controller.
            m_previewWindow.KeyDown += PreviewWindow_KeyDown;
            m_previewWindow.Activated += PreviewWindow_Activated;
            m_previewWindow.StateChanged += PreviewWindow_StateChanged;
            m_previewWindow.StateChanging += PreviewWindow_StateChanging;
            m_previewWindow.OnBeforeClose += PreviewWindow_OnBeforeClose;
            m_previewWindow.MouseDown += PreviewWindow_MouseDown;
            m_previewWindow.MouseEnter += PreviewWindow_MouseEnter;
            // Hands the window to the base class through its Window property.
            Window = m_previewWindow;

            // The saved position is applied only when neither saved coordinate equals -10000;
            // otherwise the window keeps its default startup location.
            if (AppSettings.Preview.Top != -10000 && AppSettings.Preview.Left != -10000)
            {
                m_previewWindow.Top = AppSettings.Preview.Top;
                m_previewWindow.Left = AppSettings.Preview.Left;
                m_previewWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs when the window is about to close. It cancels the current size's download, fully
        /// resets (detaching the picture and asking the control to reset its picture), raises
        /// Closed and logs the preview as hidden.
        /// </summary>
        private void CloseWindow()
        {
            if (m_picture != null && m_picture[m_size] != null && m_picture[m_size].IsDownloading)
            {
                m_picture[m_size].CancelDownloadAsync();
            }

            ResetCurrentPicture(false, true, true);

            if (Closed != null)
            {
                Closed();
            }


            var log = new LogPreviewHidden();
            log.ExecuteBulk();
        }

        /// <summary>
        /// Detaches this controller from the current picture in steps chosen by the flags.
        /// justResetCurrentSize true unhooks and cancels only the displayed size and keeps
        /// m_picture, which SetPictureSize relies on before switching. resetControl also unhooks
        /// and cancels the largest-size download and calls the control's Reset with
        /// resetPictureOnControl. Example: PreviewPicture passes (false, true, false), so every
        /// handler is removed, m_picture becomes null and Reset is called with false.
        /// </summary>
        private void ResetCurrentPicture(bool justResetCurrentSize, bool resetControl, bool resetPictureOnControl)
        {
            // With no picture there is nothing to detach, and m_size is left unchanged.
            if (m_picture == null)
            {
                return;
            }
            var pictureSize = m_picture[m_size];
            if (pictureSize != null)
            {
                // Removing these handlers keeps late events from the old size from updating the
                // control with stale data.
                pictureSize.DetailsChanged -= PictureSize_DetailsChanged;
                pictureSize.DownloadCompleted -= PictureSize_DownloadCompleted;
                pictureSize.DownloadProgressChanged -= PictureSize_DownloadProgressChanged;

                if (pictureSize.IsDownloading)
                {
                    pictureSize.CancelDownloadAsync();
                }
            }
            // The largest-size download is cancelled only on a full reset. Switching between sizes
            // of the same picture therefore leaves it running.
            if (resetControl)
            {
                var largestSize = m_picture[m_largestSize];
                if (largestSize != null)
                {
                    largestSize.DownloadCompleted -= PictureLargestSize_DownloadCompleted;
                    if (largestSize.IsDownloading)
                    {
                        largestSize.CancelDownloadAsync();
                    }
                }
            }
            if (!justResetCurrentSize)
            {
                // All picture-level subscriptions are removed before the reference is dropped, so
                // the old picture can no longer reach this controller.
                m_picture.DetailsChanged -= Picture_DetailsChanged;
                m_picture.FavoritesStateChanged -= Picture_FavoritesStateChanged;
                m_picture.LightboxStateChanged -= Picture_LightboxStateChanged;
                m_picture = null;
            }
            // Reached whenever a picture exists, so the next size must always be set explicitly
            // afterwards.
            m_size = Size.None;
            if (!resetControl)
            {
                return;
            }
            m_previewControl.Reset(resetPictureOnControl);
        }

        /// <summary>
        /// Switches the display to newSize. It does nothing when there is no picture or the size is
        /// absent. A downloaded size is shown at once. Otherwise progress restarts from empty, drag
        /// and drop is disabled until completion, and PictureSize_DownloadCompleted shows the file
        /// later. Exceptions are logged and leave whatever state was reached.
        /// </summary>
        private void SetPictureSize(Size newSize)
        {
            if (m_picture == null || m_picture[newSize] == null)
            {
                return;
            }
            try
            {
                // Detaches the old size first. This also sets m_size to None, so it must come
                // before assigning newSize.
                ResetCurrentPicture(true, false, false);

                m_size = newSize;
                if (m_picture[m_size].IsDownloaded)
                {
                    SetBitmapImageOnControl(m_picture[m_size]);

                    m_previewControl.IsDragDropEnabled = true;
                }
                else
                {
                    // A fresh progress object clears the previous size's percentage before the
                    // first progress event arrives.
                    m_previewControl.DownloadProgress = new PictureSizeDownloadProgress();
                    m_previewControl.IsDownloadPercentageVisible = true;

                    m_previewControl.IsDragDropEnabled = false;

                    m_picture[m_size].DownloadCompleted += PictureSize_DownloadCompleted;
                    m_picture[m_size].DownloadProgressChanged += PictureSize_DownloadProgressChanged;

                    // A download already running, such as the background largest-size download, is
                    // joined through the handlers above rather than restarted.
                    if (!m_picture[m_size].IsDownloading)
                    {
                        m_picture[m_size].StartDownload();
                    }
                }
                // Subscribed on both branches, so details for the new size keep the control's
                // sizes list and details current.
                m_picture[m_size].DetailsChanged += PictureSize_DetailsChanged;
                m_previewControl.SetPictureDetails(m_picture, m_size);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to SetPictureSize '{0}' in PreviewController", Utils.EnumUtil.EnumToString(newSize)), ex);
                }
            }
        }

        /// <summary>
        /// Loads the file at the size's local path, bypassing the request cache, and freezes the
        /// bitmap so WPF allows it to be used from any thread. On failure, a first attempt on a
        /// remote picture selects the thumbnail. A failure while the largest size is wanted selects
        /// m_firstSize. Any other failure shows the failure image. The download is then discarded.
        /// Example: the largest size decodes badly, so the control is asked to select and announce
        /// m_firstSize.
        /// </summary>
        private void SetBitmapImageOnControl(PictureSize pictureSize)
        {
            lock (m_setBitmapImageLock)
            {
                try
                {
                    var bitmapImage = BitmapUtil.CreateBitmapImage(pictureSize.LocalUrl, RequestCacheLevel.NoCacheNoStore);
                    bitmapImage.Freeze();

                    // Only a bitmap that was created and frozen successfully is kept, so
                    // m_bitmapImage never holds a half-built image.
                    m_bitmapImage = bitmapImage;

                    m_previewControl.SetPicture(bitmapImage);
                    m_previewControl.SelectPictureSize(pictureSize.Size);
                    GcUtil.Gc();
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error(string.Format("Failed creating BitmapImage for image '{0}'", pictureSize.LocalUrl), ex);
                    }

                    if (m_tryingToShowFirstSize && !m_picture.IsLocal)
                    {
                        m_previewControl.SelectPictureSizeAndSendEvent(Size.Thumbnail);
                    }
                    else if (m_tryingToShowLargestSize)
                    {
                        m_previewControl.SelectPictureSizeAndSendEvent(m_firstSize);
                    }
                    else
                    {
                         m_previewControl.SetPicture(ImageUtil.GetImage(Utils.Image.ImageFailedLoading, true));
                    }
                    GcUtil.Gc();

                    pictureSize.DeleteDownload();
                }

                // Runs on success and failure alike, so the first-size fallback applies to a
                // single attempt only and the percentage is always hidden.
                m_tryingToShowFirstSize = false;
                m_previewControl.IsDownloadPercentageVisible = false;
            }
        }

        /// <summary>
        /// Copies the displayed size to the clipboard. It requires a downloaded size and an
        /// existing bitmap. The file is reloaded through System.Drawing because the Windows Forms
        /// clipboard takes a System.Drawing image. The copy is logged even when the clipboard call
        /// failed, since the log follows the catch.
        /// </summary>
        private void CopyImageToClipboard()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded || m_bitmapImage == null)
            {
                return;
            }

            try
            {
                Clipboard.SetImage(System.Drawing.Image.FromFile(m_picture[m_size].LocalUrl));
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to copy image to clipboard", ex);
                }
            }

            var log = new LogCopyImage();
            log.ExecuteBulk();
        }

        /// <summary>
        /// Local pictures get a modal notice instead of the email dialog, with other controls
        /// masked while it is open. For remote pictures the email controller receives the picture,
        /// size, bitmap and remembered sender name, and the name entered there is stored back into
        /// settings.
        /// </summary>
        private void SharePictureViaEmail()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }

            if (m_picture.IsLocal)
            {
                var localMessageBox = new MessageBox(new CantShareLocalPictureControl(), "share", MessageBoxButton.Ok, "OK");
                localMessageBox.MaskOtherControls();
                localMessageBox.Show();
                localMessageBox.UnmaskOtherControls();
                localMessageBox.Dispose();

                return;
            }

            m_sendEmailController.Show(m_picture, m_size, m_bitmapImage, AppSettings.Preview.RealName);
            AppSettings.Preview.RealName = m_sendEmailController.RealName;
        }

        /// <summary>
        /// Toggles favorites membership. When adding, the picture's last-used tags are reused if
        /// any exist; otherwise a single tag is built from the query that found it. The button
        /// state updates through Picture_FavoritesStateChanged rather than here.
        /// </summary>
        private void AddRemoveFromFavorites()
        {
            if (m_picture == null)
            {
                return;
            }

            if (m_picture.IsInFavorites)
            {
                FavoritesManager.RemovePicture(m_picture);
            }
            else
            {
                if (m_picture.LastFavoritesTags == null || m_picture.LastFavoritesTags.Count == 0)
                {
                    FavoritesManager.TagPicture(new Tag(m_picture.OriginatingQuery), m_picture);
                }
                else
                {
                    FavoritesManager.TagPicture(m_picture.LastFavoritesTags, m_picture);
                }
            }
        }

        /// <summary>
        /// Toggles lightbox membership. As with favorites, the button state follows through
        /// Picture_LightboxStateChanged.
        /// </summary>
        private void AddRemoveFromLightbox()
        {
            if (m_picture == null)
            {
                return;
            }

            if (m_picture.IsInLightbox)
            {
                LightboxManager.RemovePicture(m_picture);
            }
            else
            {
                LightboxManager.AddPicture(m_picture);
            }
        }

        /// <summary>
        /// Copies the displayed bitmap's file into the remembered save folder without a prompt,
        /// picking a free name. Example: with photo.jpg already present, the loop tries photo
        /// (2).jpg, then photo (3).jpg, and so on until one does not exist.
        /// </summary>
        private void Save()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }

            string sourceFile = m_bitmapImage.UriSource.LocalPath;
            string destinationFolder = AppSettings.Preview.SaveToFolder;
            string filename = Path.GetFileNameWithoutExtension(sourceFile);
            string extension = Path.GetExtension(sourceFile);
            string counter = string.Empty;
            string destinationFile = string.Empty;


            try
            {
                // Starts at 2 because the first attempt uses the bare name with an empty counter.
                int i = 2;
                //make sure nothing is overwritten
                while (true)
                {
                    destinationFile = Path.Combine(destinationFolder, filename + counter + extension);

                    if (!File.Exists(destinationFile))
                    {
                        break;
                    }
                    counter = " (" + i + ")";
                    i++;
                }

                // Overwrite is allowed, but the loop has just checked that the name is free. The
                // copy then gets Normal attributes, dropping any read-only flag carried over from
                // the cache file.
                File.Copy(sourceFile, destinationFile, true);

                var info = new FileInfo(destinationFile);
                info.Attributes = FileAttributes.Normal;

                var log = new LogPictureSaved();
                log.ExecuteBulk();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed saving picture to location: {0}", destinationFile), ex);
                }
            }
        }

        /// <summary>
        /// Asks for a destination with a save dialog and then copies the displayed bitmap's file
        /// there. The filter uses the source's extension, defaulting to .jpg when the path has no
        /// dot. Example: a source ending in abc.png gives the filter "Image Files (*.png)|*.png".
        /// </summary>
        private void SaveAs()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }

            var saveFileDialog = new SaveFileDialog();
            string sourceFile = m_bitmapImage.UriSource.LocalPath;

            string extension = ".jpg";
            if (sourceFile.Contains("."))
            {
                extension = sourceFile.Substring(sourceFile.LastIndexOf('.'));
            }

            saveFileDialog.Filter = @"Image Files (*" + extension + @")|*" + extension;
            saveFileDialog.FilterIndex = 0;
            // An over-long suggested file name falls back to "Image" in the default save folder.
            try
            {
                saveFileDialog.FileName = m_picture[m_size].FileName;
                saveFileDialog.InitialDirectory = AppSettings.Preview.SaveToFolder;
            }
            catch (PathTooLongException ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("PathTooLongException caught while trying to set filename on SaveFileDialog in PreviewController.PreviewControl_Save. Filename: '{0}'. Defaulting filename to 'Image' instead", m_picture[m_size].FileName), ex);
                }

                saveFileDialog.FileName = "Image";
                saveFileDialog.InitialDirectory = FolderUtil.DefaultSaveToFolder;
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to set filename on SaveFileDialog in PreviewController.PreviewControl_Save. Aborting SaveFileDialog without saving file", ex);
                }
            }

            // A cancelled or failed dialog returns without touching m_wasSaveDialogDisplayed.
            try
            {
                if (saveFileDialog.ShowDialog() != Forms.DialogResult.OK)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to show SaveFileDialog in PreviewController.PreviewControl_Save. Aborting without saving file", ex);
                }
                return;
            }

            string destinationFile = string.Empty;
            try
            {
                destinationFile = saveFileDialog.FileName;

                // An existing target may be read-only, and File.Copy cannot overwrite a read-only
                // file. Its attributes are therefore reset first.
                if (File.Exists(destinationFile))
                {
                    var info = new FileInfo(destinationFile);
                    if (info.Attributes != FileAttributes.Normal)
                    {
                        info.Attributes = FileAttributes.Normal;
                    }
                }

                File.Copy(sourceFile, destinationFile, true);
            
                var newInfo = new FileInfo(destinationFile);
                newInfo.Attributes = FileAttributes.Normal;
                // The chosen folder becomes the one that Save later copies into silently.
                AppSettings.Preview.SaveToFolder = newInfo.DirectoryName;

                var log = new LogPictureSaved();
                log.ExecuteBulk();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed saving picture to location {0}", destinationFile), ex);
                }
                m_wasSaveDialogDisplayed = false;
                return;
            }
            // Reached only after a completed copy, so from now on Save skips the dialog.
            m_wasSaveDialogDisplayed = true;

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts previewing a new picture. The steps are: detach the previous picture, hook the
        /// state events, swap the provider handler, show the thumbnail, request details, pick and
        /// show the first size, and start the largest-size download.
        /// </summary>
        public void PreviewPicture(Picture picture)
        {
            // Full detach, including any largest-size download, without asking the control to
            // reset its picture.
            ResetCurrentPicture(false, true, false);

            m_picture = picture;
            m_picture.FavoritesStateChanged += Picture_FavoritesStateChanged;
            m_picture.LightboxStateChanged += Picture_LightboxStateChanged;

            // The old handler is unhooked before it is replaced, so it can no longer raise Search
            // through this controller.
            if (m_previewEventsHandler != null)
            {
                m_previewEventsHandler.Search -= PreviewEventsHandler_Search;
            }

            m_previewEventsHandler = ProvidersFactory.GetProviderPicturePreviewEventsHandler(m_picture.ProviderType);

            if (m_previewEventsHandler != null)
            {
                m_previewEventsHandler.Search += PreviewEventsHandler_Search;
            }

            // Only remote pictures show a thumbnail first, and only when it is already downloaded.
            // Otherwise a warning is logged and the first size is awaited.
            if (!m_picture.IsLocal)
            {
                if (picture.Thumbnail.IsDownloaded)
                {
                    SetBitmapImageOnControl(picture.Thumbnail);
                }
                else
                {
                    if (Log.Warn())
                    {
                        Log.Warn("Trying to show thumbnail image while downloading real one, but it doesn't exist");
                    }
                }
            }
            
            // Set after the thumbnail call because SetBitmapImageOnControl clears it. This way it
            // applies to the first real size.
            m_tryingToShowFirstSize = true;

            lock (m_detailsChangedLock)
            {
                m_previewControl.SetPictureDetails(m_picture, picture.PreviewSize);
            }

            m_picture.DetailsChanged += Picture_DetailsChanged;
            // Until the details arrive the control is busy. Picture_DetailsChanged clears that
            // state and may upgrade the size.
            if (!m_picture.IsDetailed)
            {
                m_previewControl.IsBusy = true;
              
                
                m_picture.GetDetails();
            }

            // Walks the sizes from largest down and takes the first downloaded one bigger than
            // PreviewSize, falling back to PreviewSize. Example: with sizes A < B < C < D, B as
            // the preview size, and only C downloaded, D is skipped and C is shown.
            var size = picture.PreviewSize;
            lock (picture.Sizes.SyncRoot)
            {
                foreach (var pictureSize in picture.Sizes.Values.OrderByDescending(s => s.Size))
                {
                    if (pictureSize.IsDownloaded && pictureSize.Size > picture.PreviewSize)
                    {
                        size = pictureSize.Size;
                        break;
                    }
                }
            }

            m_firstSize = size;
            SetPictureSize(size);
            m_previewControl.SelectPictureSize(size);
            m_previewControl.IsInFavorites = m_picture.IsInFavorites;
            m_previewControl.IsInLightbox = m_picture.IsInLightbox;

            // If the shown size is not the largest and the largest is not downloaded yet, it is
            // fetched in the background. PictureLargestSize_DownloadCompleted then decides whether
            // to switch to it.
            m_largestSize = picture.LargestSize;

            if (size != m_largestSize)
            {
                lock (picture.Sizes.SyncRoot)
                {
                    if (!picture[m_largestSize].IsDownloaded)
                    {
                        m_tryingToShowLargestSize = true;
                        picture[m_largestSize].DownloadCompleted += PictureLargestSize_DownloadCompleted;
                        picture[m_largestSize].StartDownload();
                    }
                }
            }

            var log = new LogPictureSelected(picture.ProviderType.DisplayName, picture.PreviewURL);
            log.ExecuteBulk();

        }

        /// <summary>
        /// Unhooks itself first so it runs once per download. It switches only when the download
        /// succeeded and no size change or drag has cleared the flag. The flag is cleared either
        /// way.
        /// </summary>
        private void PictureLargestSize_DownloadCompleted(bool success, string localUrl)
        {
            m_picture[m_largestSize].DownloadCompleted -= PictureLargestSize_DownloadCompleted;

            if (success && m_tryingToShowLargestSize)
            {
                SetPictureSize(m_largestSize);
            }
            m_tryingToShowLargestSize = false;
        }

        /// <summary>
        /// Restores a minimized window or shows a hidden one, then activates it. Logging happens
        /// only when the window was not visible before: its size when normal, or the screen's
        /// working area when maximized.
        /// </summary>
        public void Show()
        {

            var visible = m_previewWindow.IsVisible;
            if (m_previewWindow.WindowState == WindowState.Minimized)
            {
                m_previewWindow.WindowState = WindowState.Normal;
            }
            else
            {
                m_previewWindow.Show();
            }
            m_previewWindow.Activate();

            if (visible)
            {
                return;
            }


            switch (m_previewWindow.WindowState)
            {
                case WindowState.Normal:
                    var logFloat = new LogPreviewFloat(m_previewWindow.Width.ToString(), m_previewWindow.Height.ToString());
                    logFloat.ExecuteBulk();
                    break;
                case WindowState.Maximized:
                    var screen = Screen.FromHandle(m_previewWindow.Handle);
                    var width = screen.WorkingArea.Width;
                    var logMaximized = new LogPreviewMaximized(width.ToString(), screen.WorkingArea.Height.ToString());
                    logMaximized.ExecuteBulk();
                    break;
                case WindowState.Minimized:
                    break;
            }
        }

        /// <summary>
        /// Unlike CloseWindow, this hides without resetting the picture or logging. Only the
        /// displayed size's download is cancelled, and Closed is raised.
        /// </summary>
        public void Hide()
        {
            if (m_picture != null && m_picture[m_size] != null && m_picture[m_size].IsDownloading)
            {
                m_picture[m_size].CancelDownloadAsync();
            }

            m_previewWindow.Hide();

            if (Closed != null)
            {
                Closed();
            }
        }

        /// <summary>
        /// Bounds are saved only in the normal state. When the window left that state,
        /// PreviewWindow_StateChanging already stored the normal bounds.
        /// </summary>
        public void Shutdown()
        {
            m_previewWindow.Hide();

            if (m_previewWindow.WindowState == WindowState.Normal)
            {
                AppSettings.Preview.Top = m_previewWindow.Top;
                AppSettings.Preview.Left = m_previewWindow.Left;
                AppSettings.Preview.Width = m_previewWindow.Width;
                AppSettings.Preview.Height = m_previewWindow.Height;
            }

            AppSettings.Preview.StretchImage = m_previewControl.StretchImage;
            AppSettings.Preview.IsAlwaysOnTop = m_previewWindow.Topmost;
            AppSettings.Preview.IsPictureDetailsExpanded = m_previewControl.IsPictureDetailsExpanded;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Routes the window's close request into CloseWindow, which resets the picture and raises
        /// Closed.
        /// </summary>
        void PreviewWindow_OnBeforeClose()
        {
            CloseWindow();
        }

        /// <summary>
        /// Hides rather than closes, so the same window instance can be shown again for the next
        /// picture.
        /// </summary>
        protected override void OnClose()
        {
            //HIDE, this is the Window that hosts the preview control
            m_previewWindow.Hide();
        }

        /// <summary>
        /// Runs when a picture's details arrive. Events from a picture that is no longer current
        /// are ignored by reference under the lock. Sizes and details are refreshed and busy is
        /// cleared. If the display is still on the preview size, it is upgraded using the same rule
        /// as PreviewPicture, since new sizes may now be known.
        /// </summary>
        private void Picture_DetailsChanged(Picture picture)
        {
            if (picture == null)
            {
                return;
            }
            lock (m_detailsChangedLock)
            {
                if (!ReferenceEquals(picture, m_picture))
                {
                    return;
                }

                m_previewControl.SetPictureSizes(m_picture);
                m_previewControl.SetPictureDetails(m_picture, m_size);
                m_previewControl.IsBusy = false;
                // A size already changed by the user or by the first-size choice is left alone.
                if (m_size != m_picture.PreviewSize)
                {
                    return;
                }

                lock (picture.Sizes.SyncRoot)
                {
                    // A picture with no sizes has nothing to upgrade to.
                    if (picture.Sizes.Count <= 0)
                    {
                        return;
                    }

                    foreach (var pictureSize in picture.Sizes.Values.OrderByDescending(s => s.Size))
                    {
                        if (pictureSize.IsDownloaded && pictureSize.Size > picture.PreviewSize)
                        {
                            SetPictureSize(pictureSize.Size);
                            break;
                        }
                    }
                }
            }
        }

        private void Picture_FavoritesStateChanged(Picture picture, bool state)
        {
            m_previewControl.IsInFavorites = state;
        }

        private void Picture_LightboxStateChanged(Picture picture, bool state)
        {
            m_previewControl.IsInLightbox = state;
        }

        /// <summary>
        /// Details of the displayed size changed, so the sizes list and the details are refreshed
        /// together.
        /// </summary>
        private void PictureSize_DetailsChanged()
        {
            m_previewControl.SetPictureSizes(m_picture);
            m_previewControl.SetPictureDetails(m_picture, m_size);
        }

        private void PictureSize_DownloadProgressChanged(PictureSizeDownloadProgress downloadProgress)
        {
            m_previewControl.DownloadProgress = downloadProgress;
        }

        /// <summary>
        /// Uses m_size as it is when the event fires. On success the file is shown and dragging is
        /// enabled. On a first-attempt failure the thumbnail is selected. Any other failure shows
        /// the failure image.
        /// </summary>
        private void PictureSize_DownloadCompleted(bool success, string localUrl)
        {
            if (success)
            {
                SetBitmapImageOnControl(m_picture[m_size]);
                m_previewControl.IsDragDropEnabled = true;
            }
            else
            {
                m_previewControl.IsDragDropEnabled = false;
                m_previewControl.IsDownloadPercentageVisible = false;
                if (m_tryingToShowFirstSize)
                {
                    m_previewControl.SelectPictureSizeAndSendEvent(Size.Thumbnail);
                    m_tryingToShowFirstSize = false;
                }
                else
                {
                    m_previewControl.SetPicture(ImageUtil.GetImage(Utils.Image.ImageFailedLoading, true));
                    GcUtil.Gc();
                }
            }
        }

        /// <summary>
        /// Clears the control's menu state and unhooks the menu controller. The reference is
        /// dropped so that OnOpenMenu builds a new one each time.
        /// </summary>
        private void PreviewMenuController_Closed(object sender, RoutedEventArgs e)
        {
            m_previewControl.IsMenuOpen = false;

            if (m_previewMenuController == null)
            {
                return;
            }

            m_previewMenuController.Closed -= PreviewMenuController_Closed;
            m_previewMenuController.AlwaysOnTop -= PreviewMenuController_AlwaysOnTop;
            m_previewMenuController.Close -= PreviewMenuController_Close;

            m_previewMenuController = null;
        }

        /// <summary>
        /// Toggles the window's topmost state and stores it as the saved always-on-top setting.
        /// </summary>
        private void PreviewMenuController_AlwaysOnTop()
        {
            m_previewWindow.Topmost = !m_previewWindow.Topmost;
            AppSettings.Preview.IsAlwaysOnTop = m_previewWindow.Topmost;
        }

        private void PreviewMenuController_Close()
        {
            Hide();
        }

        /// <summary>
        /// Builds a fresh menu each time. The always-on-top item is disabled while maximized,
        /// because PreviewWindow_StateChanged turns topmost off in that state.
        /// </summary>
        protected override void OnOpenMenu()
        {
            Control.IsMenuOpen = true;

            m_previewMenuController = new PreviewMenuController();
            m_previewMenuController.Closed += PreviewMenuController_Closed;
            m_previewMenuController.AlwaysOnTop += PreviewMenuController_AlwaysOnTop;
            m_previewMenuController.Close += PreviewMenuController_Close;

            m_previewMenuController.IsAlwaysOnTop = m_previewWindow.Topmost;
            m_previewMenuController.IsAlwaysOnTopEnabled = m_previewWindow.WindowState != WindowState.Maximized;

            m_previewMenuController.IsOpen = true;
        }

        /// <summary>
        /// Starts a copy drag of the displayed file. The largest-size swap is cancelled first so
        /// the image does not change under the drag. File URIs become local paths, and any other
        /// URI is offered as its absolute form, alongside the bitmap itself. DragDrop.DoDragDrop
        /// blocks until the drop ends, after which dragging is re-enabled and the drag is logged
        /// with the preview size's URL.
        /// </summary>
        private void PreviewControl_DoDragDrop()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }
            try
            {
                m_tryingToShowLargestSize = false;

                var uri = new Uri(m_bitmapImage.ToString());
                var fileList = new[] { uri.IsFile ? uri.LocalPath : uri.AbsoluteUri };

                var data = new DataObject(DataFormats.FileDrop, fileList);
                data.SetData(typeof(BitmapImage), m_bitmapImage);

                DragDrop.DoDragDrop(m_previewControl, data, DragDropEffects.Copy);
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while doing DragAndDrop", ex);
                }
            }
            m_previewControl.IsDragDropEnabled = true;

            var log = new LogDragAndDrop(m_picture.ProviderType.DisplayName,
                                         m_picture[m_picture.PreviewSize].Url);
            log.ExecuteBulk();
        }

        private void PreviewControl_Next()
        {
            if (Next != null)
            {
                Next();
            }
        }

        private void PreviewControl_Previous()
        {
            if (Previous != null)
            {
                Previous();
            }
        }

        /// <summary>
        /// Both Save entry points share one rule: after a successful Save As the copy is silent,
        /// and otherwise the dialog is shown.
        /// </summary>
        private void PreviewControl_Save()
        {
            if (m_wasSaveDialogDisplayed)
            {
                Save();
            }
            else
            {
                SaveAs();
            }
        }


        private void PreviewControl_SaveAs()
        {
            SaveAs();
        }

        private void PreviewControl_Favorites()
        {
            AddRemoveFromFavorites();
        }

        private void PreviewControl_Lightbox()
        {
            AddRemoveFromLightbox();
        }

        private void PreviewControl_FavoritesMenuOpening()
        {
            m_favoritesMenuController.Picture = m_picture;
        }

        /// <summary>
        /// A manual size change cancels the pending swap to the largest size before switching.
        /// </summary>
        private void PreviewControl_ChangeSize(Size size)
        {
            m_tryingToShowLargestSize = false;
            SetPictureSize(size);

            var log = new LogSizeChanged(size);
            log.ExecuteBulk();
        }

        private void PreviewControl_OpenPicture()
        {
            m_previewEventsHandler.OpenPicture(m_picture, m_size);
        }

        /// <summary>
        /// Nothing happens without a picture or a provider handler. The provider name is read
        /// before the handler call and logged afterwards.
        /// </summary>
        private void PreviewControl_OpenPictureUrl()
        {
            if (m_picture == null || m_previewEventsHandler == null)
            {
                return;
            }
            var provider = m_picture.ProviderType.DisplayName;

            m_previewEventsHandler.OpenPictureUrl(m_picture, m_size);
            
            var log = new LogOpenUrl(provider);
            log.ExecuteBulk();
        }

        private void PreviewControl_OpenPicturePurchaseUrl()
        {
            if (m_picture == null || m_previewEventsHandler == null)
            {
                return;
            }
            
            // The purchase URL is captured before the handler runs so the log records it.
            string provider = m_picture.ProviderType.DisplayName;
            string url = m_picture.PurchaseUrl;

            m_previewEventsHandler.OpenPicturePurchaseUrl(m_picture, m_size);

            var log = new LogOpenPurchaseUrl(provider, url);
            log.ExecuteBulk();

        }

        /// <summary>
        /// Sets the displayed size as the wallpaper, stretched. Remote pictures are first copied
        /// into a "Desktop Backgrounds" folder under the default save folder, which is created if
        /// missing. An existing copy has its attributes reset so it can be overwritten. If the copy
        /// fails, the cached file is used instead. Local pictures are used from their own path.
        /// </summary>
        private void PreviewControl_SetAsWallpaper()
        {
            if (m_picture == null || m_picture[m_size] == null || !m_picture[m_size].IsDownloaded)
            {
                return;
            }
            var fileToSetAsWallpaper = m_picture[m_size].LocalUrl;

            try
            {
                if (!m_picture.IsLocal)
                {
                    //Copy the file to the Desktop Backgrounds folder so that we can access it from windows next time.
                    var desktopBackgroundsFolder = Path.Combine(FolderUtil.DefaultSaveToFolder, "Desktop Backgrounds");
                    fileToSetAsWallpaper = Path.Combine(desktopBackgroundsFolder, m_picture[m_size].FileName);

                    if (!Directory.Exists(desktopBackgroundsFolder))
                    {
                        Directory.CreateDirectory(desktopBackgroundsFolder);
                    }

                    if (File.Exists(fileToSetAsWallpaper))
                    {
                        File.SetAttributes(fileToSetAsWallpaper, FileAttributes.Normal);
                    }

                    try
                    {
                        File.Copy(m_picture[m_size].LocalUrl, fileToSetAsWallpaper, true);
                    }
                    catch (Exception ex)
                    {
                        if (Log.Warn())
                        {
                            Log.Warn("Exception caught while trying to copy image to Desktop Backgrounds folder. Will set as wallpaper from cache folder", ex);
                        }
                        fileToSetAsWallpaper = m_picture[m_size].LocalUrl;
                    }
                }

                DesktopUtil.SetWallpaperAsync(fileToSetAsWallpaper, WallpaperStyle.Stretched);

                var log = new LogSetWallpaper();
                log.ExecuteBulk();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to set '{0}' as wallpaper", fileToSetAsWallpaper), ex);
                }
            }
        }

        private void PreviewControl_CopyLink()
        {
            CopyImageToClipboard();
        }

        private void PreviewControl_CopyLinkMenuOpening()
        {
            m_copyLinkMenuController.SetPicture(m_picture, m_size);
        }

        private void CopyLinkMenuController_CopyImageToClipboard()
        {
            CopyImageToClipboard();
        }

        private void PreviewControl_ShareMenuOpening()
        {
            m_shareMenuController.Picture = m_picture;
        }

        private void PreviewControl_OpenPictureTag(PictureTag pictureTag)
        {
            m_previewEventsHandler.OpenPictureTag(pictureTag);
        }

        private void PreviewControl_ShareViaEmail()
        {
            SharePictureViaEmail();
        }

        private void ShareMenuController_ShareViaEmail()
        {
            SharePictureViaEmail();
        }

        /// <summary>
        /// Re-reads the favorites and lightbox state of the current picture each time the window is
        /// activated.
        /// </summary>
        private void PreviewWindow_Activated(object sender, EventArgs e)
        {
            if (m_picture != null && m_previewControl != null)
            {
                m_previewControl.IsInFavorites = m_picture.IsInFavorites;
                m_previewControl.IsInLightbox = m_picture.IsInLightbox;
            }
        }

        /// <summary>
        /// Ctrl with C, F, L or S copies, toggles favorites, toggles lightbox, or saves by the same
        /// rule as the Save button. The arrow keys raise Next and Previous without needing Ctrl.
        /// </summary>
        private void PreviewWindow_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.C:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        CopyImageToClipboard();
                    }
                    break;
                case Key.F:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        AddRemoveFromFavorites();
                    }
                    break;
                case Key.L:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        AddRemoveFromLightbox();
                    }
                    break;
                case Key.S:
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        if (m_wasSaveDialogDisplayed)
                        {
                            Save();
                        }
                        else
                        {
                            SaveAs();
                        }
                    }
                    break;
                case Key.Right:

                    if (Next != null)
                    {
                        Next();
                    }
                    break;
                case Key.Left:
                    if (Previous != null)
                    {
                        Previous();
                    }
                    break;
            }
        }

        private void PreviewControl_OpenCopyright()
        {
            m_previewEventsHandler.OpenCopyrightUrl(m_picture);
        }

        private void PreviewControl_OpenLicense()
        {
            m_previewEventsHandler.OpenLicenseUrl(m_picture);
        }

        private void PreviewControl_OpenOwnerUrl()
        {
            m_previewEventsHandler.OpenOwnerUrl(m_picture);
        }

        private void PreviewControl_OpenAlbumUrl()
        {
            m_previewEventsHandler.OpenAlbumUrl(m_picture);
        }

        /// <summary>
        /// Runs before the state changes. When leaving for a non-normal state, the current normal
        /// bounds are saved while they are still valid. The control's layout is switched to match
        /// the target state.
        /// </summary>
        private void PreviewWindow_StateChanging(WindowState toState)
        {
            if (toState != WindowState.Normal)
            {
                AppSettings.Preview.Top = m_previewWindow.Top;
                AppSettings.Preview.Left = m_previewWindow.Left;
                AppSettings.Preview.Width = m_previewWindow.Width;
                AppSettings.Preview.Height = m_previewWindow.Height;

            }
            if (toState == WindowState.Maximized)
            {
                m_previewControl.MaximizeControl();
            }
            else if (toState == WindowState.Normal)
            {
                m_previewControl.FloatControl();
            }
        }

        /// <summary>
        /// Maximizing stores the current topmost state in settings and turns it off, and returning
        /// to normal restores it. Example: topmost on, then maximize, gives a saved value of true
        /// and Topmost false; restoring makes Topmost true again. Each state is also logged.
        /// </summary>
        private void PreviewWindow_StateChanged(object sender, EventArgs e)
        {
            switch (m_previewWindow.WindowState)
            {
                case WindowState.Maximized:
                    AppSettings.Preview.IsAlwaysOnTop = m_previewWindow.Topmost;
                    m_previewWindow.Topmost = false;
                    var screen = Screen.FromHandle(m_previewWindow.Handle);
                    var width = screen.WorkingArea.Width;
                    var logMaximized = new LogPreviewMaximized(width.ToString(), screen.WorkingArea.Height.ToString());
                    logMaximized.ExecuteBulk();

                    break;
                case WindowState.Normal:
                    m_previewWindow.Topmost = AppSettings.Preview.IsAlwaysOnTop;
                    var logFloat = new LogPreviewFloat(m_previewWindow.Width.ToString(), m_previewWindow.Height.ToString());
                    logFloat.ExecuteBulk();
                    break;
                case WindowState.Minimized:
                    var logHidden = new LogPreviewHidden();
                    logHidden.ExecuteBulk();
                    break;
            }

        }

        /// <summary>
        /// Forwards a search raised by the provider handler together with the current picture's
        /// provider type.
        /// </summary>
        private void PreviewEventsHandler_Search(ProviderSearchOptions searchOptions)
        {
            if (Search != null)
            {
                Search(searchOptions, m_picture.ProviderType);
            }
        }

        /// <summary>
        /// Any opacity other than 1 is reset to fully opaque when the mouse enters the window.
        /// </summary>
        private void PreviewWindow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_previewWindow.Opacity != 1)
            {
                m_previewWindow.Opacity = 1;
            }
        }

        private void PreviewWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //HACK: Weird bug where drapping and droping a picture on the desktop
            //makes preview image fade in & out. This makes the app regain focus
            m_previewWindow.Activate();
            m_previewWindow.Focus();
        }

        #endregion
    }
}
