// Does Android's part and no more: starts the activity marked MainLauncher = true, then prints the page on screen.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

static class Program
{
    static int Main()
    {
        ActivityHost.Launch(Assembly.Load("FenviLix.Droid"));
        ActivityHost.Run(() => Print(Platform.Current.VisiblePage));
        return ActivityHost.Crashes.Count == 0 ? 0 : 1;
    }

    /// <summary>Prints the page type and title, then the texts of its labels, entries and buttons in screen order,
    /// or of the native views its page renderer drew.</summary>
    public static void Print(Page page)
    {
        Console.WriteLine($"Page: {page.GetType().FullName}" + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\""));
        if (Platform.GetRenderer(page) is PageRenderer r && r.ChildCount > 0) Native(r, 1);
        else Walk(page, 1);
    }

    static void Native(Android.Views.View view, int depth)
    {
        if (view is Android.Widget.EditText e) Console.WriteLine(new string(' ', depth * 2) + $"{view.GetType().Name}: {e.Text}" + (string.IsNullOrEmpty(e.Hint) ? "" : $" [{e.Hint}]"));
        else if (view is Android.Widget.TextView t && !string.IsNullOrEmpty(t.Text)) Console.WriteLine(new string(' ', depth * 2) + $"{view.GetType().Name}: {t.Text}");
        if (view is Android.Views.ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Native(g.GetChildAt(i), depth + 1);
    }

    static void Walk(Element element, int depth)
    {
        string line = element switch
        {
            Label l when !string.IsNullOrEmpty(l.Text) => $"Label: {l.Text}",
            Entry e => $"Entry: {e.Text ?? ""}" + (string.IsNullOrEmpty(e.Placeholder) ? "" : $" [{e.Placeholder}]"),
            Xamarin.Forms.Button b => $"Button: {b.Text}",
            _ => null
        };
        if (line != null) Console.WriteLine(new string(' ', depth * 2) + line);
        foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Walk(child, depth + 1);
    }
}
