// Stand-in for the phone's display: renders the page a person sees as text, walking the Xamarin.Forms element
// tree the way the platform renderers do (visible elements only, list items realised from their ItemTemplate
// with the item as BindingContext), and numbers everything a person can act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Android.Host;
using Xamarin.Forms;

namespace Phone
{
    /// <summary>Something on the screen a person can act on, with the number the screen shows.</summary>
    public sealed class Actionable
    {
        internal Actionable(int number, string kind, Element element)
        {
            Number = number;
            Kind = kind;
            Element = element;
        }

        public int Number { get; }

        /// <summary>button, entry, editor, search, picker, checkbox, tap, span, item, pull, toolbar.</summary>
        public string Kind { get; }

        /// <summary>What the screen shows for it (one line).</summary>
        public string Text { get; internal set; }

        /// <summary>The element acted on (a Span for "span", the ListView/ItemsView for "item" and "pull").</summary>
        public Element Element { get; }

        /// <summary>For "span": the label holding the span. For "item": the realised cell or item view.</summary>
        public Element Host { get; internal set; }

        /// <summary>For "item": the list item (the BindingContext of its template).</summary>
        public object Item { get; internal set; }

        internal int GroupIndex { get; set; } = -1;
        internal int ItemIndex { get; set; } = -1;

        public override string ToString() => $"[{Number}] {Kind}: {Text}";
    }

    internal sealed class ScreenBuilder
    {
        // The view realised for each item of a list (ItemsView or a third-party items view).
        private static readonly ConditionalWeakTable<View, Dictionary<object, View>> ItemViews =
            new ConditionalWeakTable<View, Dictionary<object, View>>();
        private static readonly ConditionalWeakTable<StructuredItemsView, Dictionary<string, View>> HeaderViews =
            new ConditionalWeakTable<StructuredItemsView, Dictionary<string, View>>();

        private readonly Action<VisualElement> _shown;
        private readonly StringBuilder _text = new StringBuilder();
        private readonly List<Actionable> _actionables = new List<Actionable>();

        public ScreenBuilder(Action<VisualElement> shown)
        {
            _shown = shown;
        }

        public List<Actionable> Actionables => _actionables;

        /// <summary>Tab pages of the tabbed page on screen (for the tab command).</summary>
        public TabbedPage Tabs { get; private set; }

        /// <summary>The WebViews on screen (the phone loads their source).</summary>
        public List<WebView> WebViews { get; } = new List<WebView>();

        public string Text => _text.ToString();

        // ---------------------------------------------------------------- pages

        public void RenderPage(Page page, string kind)
        {
            if (page == null)
                return;
            Shown(page);

            switch (page)
            {
                case NavigationPage nav:
                    RenderPage(nav.CurrentPage, kind);
                    return;
                case TabbedPage tabbed:
                    Tabs = tabbed;
                    Header(tabbed, kind);
                    var tabs = new StringBuilder("Tabs:");
                    for (var i = 0; i < tabbed.Children.Count; i++)
                    {
                        var child = tabbed.Children[i];
                        tabs.Append(' ').Append(i + 1).Append(':').Append(Title(child));
                        if (child == tabbed.CurrentPage)
                            tabs.Append('*');
                    }
                    Line(0, tabs.ToString());
                    RenderPage(tabbed.CurrentPage, "tab");
                    return;
            }

            Header(page, kind);
            // Every toolbar item is written inline with the page header, whatever its Order; on
            // Android, items with Order Secondary go into the overflow menu rather than onto the
            // toolbar.
            foreach (var item in page.ToolbarItems)
            {
                var a = Add("toolbar", item);
                a.Text = item.Text ?? ImageName(item.IconImageSource);
                Line(0, $"[{a.Number}] toolbar: {a.Text}{Disabled(item.IsEnabled)}");
            }

            if (page is ContentPage content)
                Walk(content.Content, 0, false);
            else
                foreach (var child in ((IElementController)page).LogicalChildren.OfType<View>())
                    Walk(child, 0, false);
        }

        private void Header(Page page, string kind)
        {
            var title = string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"";
            var busy = page.IsBusy ? " (busy)" : "";
            Line(0, $"== {kind} {page.GetType().Name}{title}{busy} ==");
        }

        private static string Title(Page page)
        {
            if (page is NavigationPage nav && string.IsNullOrEmpty(nav.Title))
                return Title(nav.CurrentPage);
            return string.IsNullOrEmpty(page?.Title) ? page?.GetType().Name : page.Title;
        }

        // ---------------------------------------------------------------- views

        private void Walk(Element element, int depth, bool inTappable)
        {
            if (element == null)
                return;
            if (element is VisualElement ve)
            {
                if (!ve.IsVisible)
                    return;
                Shown(ve);
            }

            var view = element as View;
            if (view != null && IsTappable(view))
            {
                var a = Add("tap", view);
                Block(a, depth, () => WalkContent(element, depth + 1, true));
                return;
            }

            WalkContent(element, depth, inTappable);
        }

        private void WalkContent(Element element, int depth, bool inTappable)
        {
            switch (element)
            {
                case Label label:
                    var text = LabelText(label, depth);
                    if (!string.IsNullOrWhiteSpace(text))
                        Line(depth, text);
                    return;
                case Button button:
                {
                    var a = Add("button", button);
                    a.Text = (string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text) + Disabled(button.IsEnabled);
                    Line(depth, $"[{a.Number}] button: {a.Text}");
                    return;
                }
                case SearchBar search:
                {
                    var a = Add("search", search);
                    a.Text = $"\"{search.Placeholder}\" = {Quote(search.Text)}";
                    Line(depth, $"[{a.Number}] search {a.Text}");
                    return;
                }
                case Entry entry:
                {
                    var a = Add("entry", entry);
                    // A password entry shows one '*' per character in this stub; Android's
                    // password field masks the text with dots instead.
                    var value = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                    a.Text = $"\"{entry.Placeholder}\" = {Quote(value)}{Disabled(entry.IsEnabled)}";
                    Line(depth, $"[{a.Number}] entry {a.Text}");
                    return;
                }
                case Editor editor:
                {
                    var a = Add("editor", editor);
                    a.Text = $"\"{editor.Placeholder}\" = {Quote(editor.Text)}{Disabled(editor.IsEnabled)}";
                    Line(depth, $"[{a.Number}] editor {a.Text}");
                    return;
                }
                case CheckBox check:
                {
                    var a = Add("checkbox", check);
                    a.Text = check.IsChecked ? "[x]" : "[ ]";
                    Line(depth, $"[{a.Number}] checkbox {a.Text}");
                    return;
                }
                case Picker picker:
                {
                    var a = Add("picker", picker);
                    var items = picker.Items;
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count
                        ? $"{picker.SelectedIndex}:{items[picker.SelectedIndex]}" : "none";
                    a.Text = $"\"{picker.Title}\" selected {selected}";
                    Line(depth, $"[{a.Number}] picker {a.Text}{Disabled(picker.IsEnabled)}");
                    // The full item list is always written under the picker; the Android picker
                    // shows only the selected item in its field and lists the items in a dialog
                    // that opens when tapped.
                    Line(depth + 1, "items: " + string.Join(", ", items.Select((s, i) => $"{i}:{s}")));
                    return;
                }
                case Image image:
                    // An image is written only inside a tappable element or a list item; the
                    // platform draws every visible image wherever it sits.
                    if (inTappable)
                        Line(depth, "image: " + ImageName(image.Source));
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line(depth, "(busy)");
                    return;
                case WebView web:
                    WebViews.Add(web);
                    // Only the URL, or the HTML stripped to text, is written here; a platform
                    // WebView loads and displays the page itself.
                    Line(depth, "web: " + WebSource(web.Source));
                    return;
                case ListView list:
                    RenderListView(list, depth);
                    return;
                case CarouselView carousel:
                    // As the platform does once the items are shown, the item at Position becomes the current one.
                    if (carousel.CurrentItem == null && carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position) is object first)
                        carousel.CurrentItem = first;
                    RenderItemsView(carousel, depth, carousel.CurrentItem);
                    return;
                case ItemsView itemsView:
                    RenderItemsView(itemsView, depth, null);
                    return;
                case ScrollView scroll:
                    Walk(scroll.Content, depth, inTappable);
                    return;
                case ContentView contentView:
                    Walk(contentView.Content, depth, inTappable);
                    return;
                case Grid grid:
                    foreach (var child in grid.Children
                                 .Select((c, i) => (c, i))
                                 .OrderBy(t => Grid.GetRow(t.c)).ThenBy(t => Grid.GetColumn(t.c)).ThenBy(t => t.i))
                        Walk(child.c, depth, inTappable);
                    return;
                case Layout<View> layout:
                    foreach (var child in layout.Children.ToList())
                        Walk(child, depth, inTappable);
                    return;
            }

            if (element is View other && RenderOtherItems(other, depth))
                return;

            // A view its renderer draws as an ImageView (the zoom image): the drawable that ImageView holds.
            if (element is View drawn && AndroidSystem.GetRenderer(drawn) is global::Android.Views.ViewGroup renderer &&
                renderer.ChildCount > 0 && renderer.GetChildAt(0) is global::Android.Widget.ImageView imageView)
            {
                Line(depth, "image: " + (AndroidSystem.ResourceName("drawable", imageView.ImageResource) ?? "(none)"));
                return;
            }

            // Other controls (stand-ins of third-party views): the text they carry, then their children.
            var textProperty = element.GetType().GetProperty("Text");
            if (textProperty?.PropertyType == typeof(string) && textProperty.GetValue(element) is string t && !string.IsNullOrWhiteSpace(t))
                Line(depth, element.GetType().Name.Contains("Html") ? StripHtml(t) : t);

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, depth, inTappable);
        }

        private string LabelText(Label label, int depth)
        {
            if (label.FormattedText != null && label.FormattedText.Spans.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (var span in label.FormattedText.Spans)
                {
                    if (span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    {
                        var a = Add("span", span);
                        a.Host = label;
                        a.Text = span.Text;
                        sb.Append($"[{a.Number}:{span.Text}]");
                    }
                    else
                        sb.Append(span.Text);
                }
                return sb.ToString();
            }

            var text = label.Text;
            // HTML text is reduced to plain text with its tags removed, so bold, links and other
            // formatting are lost; Android renders that formatting in the label.
            if (label.TextType == TextType.Html || label.GetType().Name.Contains("Html"))
                text = StripHtml(text);
            return text;
        }

        // ---------------------------------------------------------------- lists

        private void RenderListView(ListView list, int depth)
        {
            var controller = (IListViewController)list;
            // A list with pull-to-refresh is numbered for the pull command (Android's swipe-to-refresh).
            if (list.IsPullToRefreshEnabled)
            {
                var pull = Add("pull", list);
                pull.Text = "(pull to refresh)" + (list.IsRefreshing ? " (refreshing)" : "") + Disabled(controller.RefreshAllowed);
                Line(depth, $"[{pull.Number}] pull: {pull.Text}");
            }
            Walk(controller.HeaderElement, depth, false);

            // A ListView that retains its cells keeps them in TemplatedItems; one that recycles them makes a new cell
            // on every look-up, so the phone keeps the cell it realised for each item (as the renderer reuses rows).
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var cache = ListCells.GetValue(list, _ => new Dictionary<(int, object), Cell>());
            var seen = new HashSet<(int, object)>();
            Cell CellFor(ITemplatedItemsList<Cell> items, int group, int index)
            {
                var item = items.ListProxy[index];
                if (list.CachingStrategy == ListViewCachingStrategy.RetainElement || item == null)
                    return items[index];
                var key = (group, item);
                seen.Add(key);
                if (!cache.TryGetValue(key, out var cell))
                    cache[key] = cell = items[index];
                return cell;
            }

            // Every item of the list is realised and written, however long the list; Android's
            // list renderer realises only the rows that fit on screen and makes more as the list
            // scrolls.
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    var header = group.HeaderContent;
                    if (header != null)
                        RenderCell(header, depth, null);
                    else if (!string.IsNullOrEmpty(group.Name))
                        Line(depth, "-- " + group.Name);
                    for (var i = 0; i < group.Count; i++)
                        RenderListItem(list, CellFor(group, g, i), group.ListProxy[i], g, i, depth);
                }
            }
            else
            {
                for (var i = 0; i < templated.Count; i++)
                    RenderListItem(list, CellFor(templated, -1, i), templated.ListProxy[i], -1, i, depth);
            }

            foreach (var stale in cache.Keys.Where(k => !seen.Contains(k)).ToList())
                cache.Remove(stale);

            Walk(controller.FooterElement, depth, false);
        }

        private static readonly ConditionalWeakTable<ListView, Dictionary<(int, object), Cell>> ListCells =
            new ConditionalWeakTable<ListView, Dictionary<(int, object), Cell>>();

        private void RenderListItem(ListView list, Cell cell, object item, int group, int index, int depth)
        {
            if (cell == null)
                return;
            var a = Add("item", list);
            a.Host = cell;
            a.Item = item;
            if (item != null && Equals(list.SelectedItem, item))
                a.Text = "(selected) ";
            a.GroupIndex = group;
            a.ItemIndex = index;
            Block(a, depth, () => RenderCell(cell, depth + 1, a));
        }

        private void RenderCell(Cell cell, int depth, Actionable item)
        {
            if (cell is ViewCell viewCell)
                Walk(viewCell.View, depth, item != null);
        }

        private void RenderItemsView(ItemsView itemsView, int depth, object current)
        {
            var structured = itemsView as StructuredItemsView;
            if (structured != null)
                RenderHeaderFooter(structured, "header", structured.Header, structured.HeaderTemplate, depth);

            var items = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            RenderItems(itemsView, items, itemsView.ItemTemplate, ItemViews.GetValue(itemsView, _ => new Dictionary<object, View>()),
                (item, i) => current != null && Equals(current, item) ? "(current) "
                    : itemsView is SelectableItemsView selectable && IsSelected(selectable, item) ? "(selected) " : null,
                depth);

            if (structured != null)
                RenderHeaderFooter(structured, "footer", structured.Footer, structured.FooterTemplate, depth);
        }

        private void RenderHeaderFooter(StructuredItemsView itemsView, string key, object content, DataTemplate template, int depth)
        {
            if (content == null && template == null)
                return;
            if (content is View view && template == null)
            {
                if (view.Parent == null)
                    view.Parent = itemsView;
                Walk(view, depth, false);
                return;
            }
            if (template == null)
            {
                Line(depth, content.ToString());
                return;
            }

            var cache = HeaderViews.GetValue(itemsView, _ => new Dictionary<string, View>());
            if (!cache.TryGetValue(key, out var created))
            {
                created = CreateContent(template, content, itemsView) as View;
                cache[key] = created;
            }
            if (created != null && created.BindingContext != content)
                created.BindingContext = content;
            Walk(created, depth, false);
        }

        /// <summary>Third-party item views (e.g. the PanCardView stand-in): ItemsSource and ItemTemplate by name.</summary>
        private bool RenderOtherItems(View view, int depth)
        {
            var type = view.GetType();
            var source = type.GetProperty("ItemsSource");
            var template = type.GetProperty("ItemTemplate");
            if (source == null || template == null || !typeof(IEnumerable).IsAssignableFrom(source.PropertyType))
                return false;

            var items = (source.GetValue(view) as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            var dataTemplate = template.GetValue(view) as DataTemplate;
            var selectedIndex = type.GetProperty("SelectedIndex")?.GetValue(view) as int?;
            RenderItems(view, items, dataTemplate, ItemViews.GetValue(view, _ => new Dictionary<object, View>()),
                (item, i) => selectedIndex == i ? "(current) " : null, depth);
            return true;
        }

        /// <summary>
        /// The items of a list, each numbered and realised from the template with the item as BindingContext (one view
        /// kept per item, as the renderer reuses it); <paramref name="mark"/> notes the current or selected one.
        /// </summary>
        private void RenderItems(View list, List<object> items, DataTemplate template, Dictionary<object, View> views,
            Func<object, int, string> mark, int depth)
        {
            foreach (var stale in views.Keys.Where(k => !items.Contains(k)).ToList())
                views.Remove(stale);

            // Each item is realised and written at once; the Android items view binds views only
            // for the items in view.
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var a = Add("item", list);
                a.Item = item;
                a.ItemIndex = i;
                a.Text = mark(item, i);
                var itemView = ItemView(list, template, views, item);
                a.Host = itemView;
                Block(a, depth, () =>
                {
                    if (itemView != null)
                        Walk(itemView, depth + 1, true);
                    else
                        Line(depth + 1, item?.ToString());
                });
            }
        }

        private static View ItemView(View list, DataTemplate template, Dictionary<object, View> views, object item)
        {
            if (template == null)
                return null;
            if (item != null && views.TryGetValue(item, out var existing))
                return existing;
            var view = CreateContent(template, item, list) as View;
            if (item != null && view != null)
                views[item] = view;
            return view;
        }

        private static object CreateContent(DataTemplate template, object item, BindableObject container)
        {
            var content = template?.CreateContent();
            if (content is ViewCell cell)
                content = cell.View;
            if (content is View view)
            {
                view.Parent = container as Element;
                view.BindingContext = item;
            }
            return content;
        }

        // ---------------------------------------------------------------- helpers

        private static bool IsSelected(SelectableItemsView view, object item) =>
            view.SelectionMode == SelectionMode.Single ? item != null && Equals(view.SelectedItem, item)
            : view.SelectionMode == SelectionMode.Multiple && view.SelectedItems != null && view.SelectedItems.Contains(item);

        private static bool IsTappable(View view) =>
            view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private Actionable Add(string kind, Element element)
        {
            var a = new Actionable(_actionables.Count + 1, kind, element);
            _actionables.Add(a);
            return a;
        }

        /// <summary>
        /// An actionable that holds other content (a tappable element, a list item): on one line when its content
        /// holds nothing actionable, else a header line with its content indented below.
        /// </summary>
        private void Block(Actionable a, int depth, Action content)
        {
            var start = _text.Length;
            var before = _actionables.Count;
            content();
            var inner = _text.ToString(start, _text.Length - start);
            _text.Length = start;

            var prefix = a.Text ?? "";
            if (_actionables.Count == before)
            {
                var summary = string.Join(" | ", inner.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
                a.Text = prefix + summary;
                Line(depth, $"[{a.Number}] {a.Kind}: {a.Text}");
            }
            else
            {
                var firstLine = inner.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
                a.Text = prefix + firstLine;
                Line(depth, $"[{a.Number}] {a.Kind}:");
                _text.Append(inner);
            }
        }

        private void Line(int depth, string text)
        {
            if (text == null)
                return;
            var indent = new string(' ', depth * 2);
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
                if (line.Trim().Length > 0)
                    _text.Append(indent).Append(line.TrimEnd()).Append('\n');
        }

        private void Shown(VisualElement element) => _shown?.Invoke(element);

        private static string Disabled(bool enabled) => enabled ? "" : " (disabled)";

        private static string Quote(string text) => text == null ? "\"\"" : $"\"{text}\"";

        internal static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null: return "(image)";
                case FileImageSource file: return file.File;
                default: return source.GetType().Name;
            }
        }

        internal static string WebSource(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url: return url.Url;
                case HtmlWebViewSource html: return StripHtml(html.Html);
                default: return "";
            }
        }

        internal static string StripHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            var text = Regex.Replace(html, @"<\s*(br|/p|/div|/li|/h\d)\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<\s*li\s*>", "- ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text);
        }
    }
}
