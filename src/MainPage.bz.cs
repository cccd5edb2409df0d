/*
 * Nests a private sealed partial class inside the partial MainPage, visible only to MainPage's own
 * code.
 */
using System.Text.Encodings.Web;
using System.Text.Json;
using AwesomeTVFree2.Models;
using AwesomeTVFree2.Services;
using AwesomeTVFree2.Services.Network;
using AwesomeTVFree2.Services.Persistence;
using AwesomeTVFree2.Services.Video;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace AwesomeTVFree2
{
	public partial class MainPage : ContentPage, IPageKeyDown
	{
		private sealed partial class bz
		{
			/// <summary>
			/// Takes no arguments and runs no setup of its own.
			/// </summary>
			public bz()
			{
			}
		}
	}
}
