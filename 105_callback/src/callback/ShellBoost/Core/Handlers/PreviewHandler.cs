using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Interop;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using ShellN;

namespace callback.ShellBoost.Core.Handlers
{
	/// <summary>
	/// Base class for Preview Handlers, inherit from this class and override <see cref="PreviewHandler.DoPreview"/> and other methods for your own system preview component
	/// </summary>
	[ComVisible(true)]
	public abstract class PreviewHandler : Handler, IPreviewHandler, IPreviewHandlerVisuals, IOleWindow
	{
		/// <summary>
		/// This method is called when the Preview Handler is asked to preview a file, its the best method to override
		/// </summary>
		/// <remarks>
		/// You should call Unload() before anything else to clear any eventual existing preview, then use Handle, ParentHandle and ParentBounds
		/// </remarks>
		protected abstract void DoPreview();

		// If set, this is the window that must be used as the parent by the preview handler
		protected IntPtr ParentHandle { get; private set; }

		// If set, this is the size and position of the window that must be used by the preview handler
		protected RECT ParentBounds { get; private set; }

		/// <summary>
		/// Optional: the handle of the main window of the preview handler (if through a custom control typically this is the control handle)
		/// </summary>
		protected virtual IntPtr Handle { get; set; }

		/// <summary>
		/// Optional: called by Windows Shell when the user enters of exit help mode, override this method to add more help mode handling
		/// </summary>
		protected virtual bool EnterHelpMode { get; set; }

		/// <summary>
		/// Optional: override this method if your preview handler supports the IPreviewHandler.Unload operation
		/// </summary>
		protected virtual void Unload()
		{
			// Only the handle is forgotten here; destroying the window or control behind it is
			// left to overrides.
			Handle = IntPtr.Zero;
		}

		/// <summary>
		/// You can override this method to perform custom preview handler parent window assignment operations (called by SetWindow() so format is from the IPreviewHandler interface specification)
		/// </summary>
		protected virtual void SetParentWindow(IntPtr parentHandle, RECT parentBounds)
		{
			ParentHandle = parentHandle;
			// A zero parent only clears ParentHandle; the current window is not reparented in that
			// case.
			if (parentHandle != IntPtr.Zero)
			{
				var handle = Handle;
				if (handle != IntPtr.Zero)
				{
					// Reparenting happens here only when the window already exists; a window
					// created after SetWindow has to use ParentHandle itself.
					WindowsUtilities.SetParent(handle, parentHandle);
				}
			}

			// Bounds are stored even when the parent handle is zero, so a window created later in
			// DoPreview can still read ParentBounds.
			SetParentBounds(parentBounds);
		}

		/// <summary>
		/// You can override this method to perform custom preview handler parent window size and position operations (called by SetRect() so format is from the IPreviewHandler interface specification)
		/// </summary>
		protected virtual void SetParentBounds(RECT parentBounds)
		{
			ParentBounds = parentBounds;
			var handle = Handle;
			if (handle != IntPtr.Zero)
			{
				// SWP_NOMOVE makes Windows ignore the left and top passed here, so only the size
				// follows the host's rectangle and the position set at creation stays.
				WindowsUtilities.SetWindowPos(handle, IntPtr.Zero, parentBounds.left, parentBounds.top, parentBounds.Width, parentBounds.Height, SWP.SWP_NOMOVE | SWP.SWP_NOZORDER | SWP.SWP_NOACTIVATE);
			}
		}
		
		/// <summary>
		/// Optional: This is how accelerator keys work when the Preview Handler itself handles the keyboard (by overriding SetFocus() for example)
		/// </summary>
		protected virtual void TranslateAcceleratorW(MSG msg)
		{
			var frame = Site as IPreviewHandlerFrame;
			if (frame != null)
			{
				// The frame is the Site object itself, so it is not released here: the handler keeps
				// using Site for later accelerators and GetSite.
				var result = frame.TranslateAcceleratorW(ref msg);
				// A failing HRESULT from the frame becomes an exception here rather than being
				// passed back to the shell.
				result.ThrowOnError(true);
			}
		}
		
		/// <summary>
		/// Optional: override this method if you need it, you usually want to be able to do things, for example <see cref="Control.BackColor"/> and <see cref="Control.ForeColor"/> properties of a Form-based preview handler
		/// </summary>
		protected virtual void SetTextColor(Int32 color)
		{
		}

		/// <summary>
		/// Optional: override this method if you need it, you usually want to be able to do things, for example <see cref="Control.BackColor"/> and <see cref="Control.ForeColor"/> properties of a Form-based preview handler
		/// </summary>
		protected virtual void SetBackgroundColor(Int32 color)
		{
		}

		/// <summary>
		/// Optional: override this method if you need it, you usually want to be able to do things, for example <see cref="Control.Font"/> property of a Form-based preview handler
		/// </summary>
		protected virtual void SetFont(LOGFONT font)
		{
		}
		
		/// <summary>
		/// Optional: override this method if your preview handler uses the keyboard
		/// </summary>
		protected virtual void SetFocus()
		{
			var handle = Handle;
			if (handle != IntPtr.Zero)
			{
				WindowsUtilities.SetFocus(handle);
			}
		}

		#region IPreviewHandler

		HRESULT IPreviewHandler.SetWindow(IntPtr hwnd, ref RECT prc)
		{
			Trace(TraceLevel.Verbose, "hwnd:" + hwnd + " prc:" + prc);
			this.SetParentWindow(hwnd, prc);
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.SetRect(ref RECT prc)
		{
			Trace(TraceLevel.Verbose, "prc:" + prc);
			this.SetParentBounds(prc);
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.DoPreview()
		{
			Trace(TraceLevel.Verbose, string.Empty);
			this.DoPreview();
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.Unload()
		{
			Trace(TraceLevel.Verbose, string.Empty);
			this.Unload();
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.SetFocus()
		{
			Trace(TraceLevel.Verbose, string.Empty);
			this.SetFocus();
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.TranslateAcceleratorW(ref MSG pmsg)
		{
			Trace(TraceLevel.Verbose, "msg:" + pmsg.message + " wParam:" + pmsg.wParam.ToHex() + " lParam:" + pmsg.lParam.ToHex());
			// The interface method always returns S_OK; a failure in the override reaches the
			// caller only as an exception.
			this.TranslateAcceleratorW(pmsg);
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandler.QueryFocus(IntPtr phwnd)
		{
			Trace(TraceLevel.Verbose, string.Empty);
			// A null out pointer from the caller is rejected instead of being written through.
			if (phwnd == IntPtr.Zero)
				return HRESULTS.E_INVALIDARG;
			var handle = WindowsUtilities.GetFocus();
			// This reports the thread's current focus window, which may belong to the host rather
			// than to this handler.
			Marshal.WriteIntPtr(phwnd, handle);
			return HRESULTS.S_OK;
		}
			
		#endregion
		#region IOleWindow

		HRESULT IOleWindow.GetWindow(out IntPtr phwnd)
		{
			// GetWindow reports the host's parent window, not Handle, and gives zero before
			// SetWindow has been called.
			phwnd = this.ParentHandle;
			return HRESULTS.S_OK;
		}

		HRESULT IOleWindow.ContextSensitiveHelp(bool enterMode)
		{
			Trace(TraceLevel.Verbose, "enterMode:" + enterMode);
			this.EnterHelpMode = enterMode;
			return HRESULTS.S_OK;
		}

		#endregion
		#region IPreviewHandlerVisuals
		
		HRESULT IPreviewHandlerVisuals.SetBackgroundColor(Int32 color)
		{
			Trace(TraceLevel.Verbose, "color:" + color.ToHex());
			SetBackgroundColor(color);
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandlerVisuals.SetFont(ref LOGFONT plf)
		{
			Trace(TraceLevel.Verbose, "faceName:" + plf.lfFaceName);
			SetFont(plf);
			return HRESULTS.S_OK;
		}

		HRESULT IPreviewHandlerVisuals.SetTextColor(Int32 color)
		{
			Trace(TraceLevel.Verbose, "color:" + color.ToHex());
			SetTextColor(color);
			return HRESULTS.S_OK;
		}

		#endregion
	}
}
