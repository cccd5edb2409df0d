using Android.Util;
using Android.Views;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
#if IOS
using UIKit;
#endif
namespace AwesomeTVFree2
{
    public partial class MainPage : ContentPage, IPageKeyDown
    {
    }
}
