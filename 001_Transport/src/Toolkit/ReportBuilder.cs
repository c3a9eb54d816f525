using System;
using App.Text;

namespace Toolkit
{
    // Builds an indented tag document out of folders, elements, lines, labels, paths and arcs and saves it to a file
	public  class ReportBuilder 
	{
        // Point given by latitude and longitude
        public class Point
        {
            // Constructor
            public Point()
            {
            }
            //
            // Constructor with latitude and longitude
            // Parameters:
            //   latitude: latitude
            //   longitude: longitude
            public Point(double latitude, double longitude)
            {
                // X holds latitude and Y longitude. The arc code below passes them in that order.
                X = latitude;
                Y = longitude;
            }
            // Converting point to string
            public override string ToString()
            {
                // Both numbers get the same replacement before being joined with LookupString54.
                // As long as LookupString36 does not contain LookupString54, that string appears
                // in the result only as the joiner.
                string first = string.Format(StringTable.StringEntry1203(), X).Replace(StringTable.LookupString54(), StringTable.LookupString36());
                string second = string.Format(StringTable.StringEntry1203(), Y);
                second = second.Replace(StringTable.LookupString54(), StringTable.LookupString36());
                return first + StringTable.LookupString54() + second;
            }
            // Latitude
            public double X;
            // Longitude
            public double Y;
        }

        // Class to represent a path (polygon)
        public class PointList
        {
            // List of points in a polygon
            private System.Collections.Generic.List<Point> points = new System.Collections.Generic.List<Point>();

            // Add latitude and longitude
            public void Add(double latitude, double longitude)
            {
                Point point = new Point(latitude, longitude);
                points.Add(point);
            }

            // Adding point 
            // Parameters:
            // point: point
            public void Add(Point point)
            {
                points.Add(point);
            }

            // Converting list of points to string
            public override string ToString()
            {
                // An empty list returns the starting text unchanged. Every point, the last one
                // included, is followed by LookupString15. A null entry adds only that separator.
                string text = StringTable.LookupString2();
                for (int index = 0; index < points.Count; index++)
                {
                    text = text + points[index]?.ToString() + StringTable.LookupString15();
                }
                return text;
            }
        }

        /// <summary>
        /// The constructor opens the root tag here, and Save or ToString close it. Everything added
        /// in between sits one level deeper.
        /// </summary>
        public OutputBuffer Body = new OutputBuffer();
        
        // Constructor
        // Parameters:
        // width: Width of line
        // color: Color
        public ReportBuilder(int width, int color)
        {
            // Opens the root tag without closing it. AppendLine raises the buffer's level by two,
            // and only Save or ToString lower it again.
            Body.AppendLine(new ElementTag(StringTable.GetString440()).Attr(StringTable.StringEntry1278(), color).Attr(StringTable.GetString689(), width).Attr(StringTable.StringEntry1279(), StringTable.StringEntry1280()).Attr(StringTable.StringEntry1281(), StringTable.StringEntry1282()));
        }

        //
        // Closes the document and saves it into a file in the base folder
        // Parameters:
        // fileName: File name
        public void Save(string fileName)
        {
            // The suffix is added only when it is missing, so a name given with or without it
            // gives the same file.
            if (!fileName.EndsWith(StringTable.StringEntry1283()))
            {
                fileName += StringTable.StringEntry1283();
            }
            // Closes the root tag opened in the constructor. This appends to Body, so a later Save
            // or ToString appends a further closing line.
            Body.CloseLine(StringTable.GetString440());
            // The file goes into IniConfig.BasePath, and an existing file of that name is
            // overwritten. The header line is written before the body.
            var writer = new System.IO.StreamWriter(string.Concat(IniConfig.BasePath, System.IO.Path.DirectorySeparatorChar, fileName));
            string header = StringTable.StringEntry1261();
            writer.WriteLine(header);
            writer.WriteLine(Body.ToString());
            writer.Close();
        }

        // Creates a new file from a string
        // Parameters:
        // fileName: File name
        // content: Content as a string
        public static void Save(string fileName, string content)
        {
            if (!fileName.EndsWith(StringTable.StringEntry1283()))
            {
                fileName += StringTable.StringEntry1283();
            }
            // Writes content as given, with no root tag opened or closed. Only the suffix and the
            // header line are handled here.
            var writer = new System.IO.StreamWriter(string.Concat(IniConfig.BasePath, System.IO.Path.DirectorySeparatorChar, fileName));
            string header = StringTable.StringEntry1261();
            writer.WriteLine(header);
            writer.WriteLine(content);
            writer.Close();
        }

        // Converting document to string
        public override string ToString()
        {
            // Closes the root tag as Save does, and each call appends another closing line to
            // Body.
            Body.CloseLine(StringTable.GetString440());
            return Body.ToString();
        }

        //
        // Creating a folder
        // Parameters:
        // width: Width of line
        // color: Color
        // content: Content of the folder
        public void AddElement(int width, int color, string content)
        {
            // Opens a folder, writes content at the inner indentation and closes the folder, so
            // the buffer level ends where it started. Only the first line of a multi-line content
            // string gets indented.
            Body.AppendLine(new ElementTag(StringTable.GetCachedString780()).Attr(StringTable.StringEntry1284(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1285(), color.ToString() ?? StringTable.LookupString2()));
            Body.AppendRaw2(content);
            Body.CloseLine(StringTable.GetCachedString780());
        }

        //
        // Creating a named folder
        // Parameters:
        // width: Width of line
        // color: Color
        // name: Folder name
        // fillColor: Fill color
        // content: Content of the folder
        public void AddElement(int width, int color, string name, int fillColor, string content)
        {
            // Same as the three-argument folder, with a name and a fill colour added. A null name
            // is written as LookupString2.
            Body.AppendLine(new ElementTag(StringTable.GetCachedString780()).Attr(StringTable.StringEntry1284(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1285(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.GetString652(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1286(), fillColor.ToString() ?? StringTable.LookupString2()));
            Body.AppendRaw2(content);
            Body.CloseLine(StringTable.GetCachedString780());
        }

        //
        // Creating a named folder with a description
        // Parameters:
        // width: Width of line
        // color: Color
        // name: Folder name
        // fillColor: Fill color
        // description: Description
        // content: Content of the folder
        public void AddElement(int width, int color, string name, int fillColor, string description, string content)
        {
            Body.AppendLine(new ElementTag(StringTable.GetCachedString780()).Attr(StringTable.StringEntry1284(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1285(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.GetString652(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1286(), fillColor.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1287(), description ?? StringTable.LookupString2()));
            Body.AppendRaw2(content);
            Body.CloseLine(StringTable.GetCachedString780());
        }

        //
        // Creating a vertex
        // Parameters:
        // width: Width
        // color: Color
        // lineWidth: Width of line
        // lineColor: Color of line
        // name: Vertex name
        // height: Height
        // description: Description
        public void AddElement(int width, int color, int lineWidth, int lineColor, string name, double height, string description)
        {
            // The tag is self-closing, so the level does not change. Height goes through
            // ValueConverter.DoubleToStringDot, while the integers use ToString.
            Body.CloseElement(new ElementTag(StringTable.StringEntry1288()).Attr(StringTable.StringEntry1284(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1285(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.GetString689(), lineWidth.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1278(), lineColor.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1289(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1287(), description ?? StringTable.LookupString2()));
        }

        //
        // Creating a vertex with an extra value
        // Parameters:
        // width: Width
        // color: Color
        // lineWidth: Width of line
        // lineColor: Color of line
        // name: Vertex name
        // height: Height
        // description: Description
        // extra: Extra value
        public void AddElement(int width, int color, int lineWidth, int lineColor, string name, double height, string description, int extra)
        {
            Body.CloseElement(new ElementTag(StringTable.StringEntry1288()).Attr(StringTable.StringEntry1284(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1285(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.GetString689(), lineWidth.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1278(), lineColor.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1289(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1287(), description ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1291(), extra.ToString() ?? StringTable.LookupString2()));
        }

        //
        // Creating a vertex
        // Parameters:
        // width: Width
        // color: Color
        // size: Size
        // name: Vertex name
        // height: Height
        // description: Description
        public void AddElement(int width, int color, int size, string name, double height, string description)
        {
            // Uses a different tag, and different keys for width and colour (StringEntry1293 and
            // StringEntry1294), than the vertex overloads above.
            Body.CloseElement(new ElementTag(StringTable.StringEntry1292()).Attr(StringTable.StringEntry1293(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1294(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1295(), size.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1289(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1287(), description ?? StringTable.LookupString2()));
        }

        //
        // Creating a vertex
        // Parameters:
        // width: Width
        // color: Color
        // extra: Extra value
        // count: Count
        // name: Vertex name
        // height: Height
        // description: Description
        public void AddElementAlt(int width, int color, int extra, int count, string name, double height, string description)
        {
            // Same keys as the overload above, with extra and count in place of size, under tag
            // StringEntry1296.
            Body.CloseElement(new ElementTag(StringTable.StringEntry1296()).Attr(StringTable.StringEntry1293(), width.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1294(), color.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1291(), extra.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1297(), count.ToString() ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1289(), name ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1287(), description ?? StringTable.LookupString2()));
        }
        //
        // Draw a line
        // Parameters:
        // startLatitude: Latitude start line
        // startLongitude: Longitude start line
        // endLatitude: Latitude end line
        // endLongitude: Longitude end line
        // height: Height of the line
        // name: Name
        public void AddElement(double startLatitude, double startLongitude, double endLatitude, double endLongitude, double height, string name)
        {
            // Written in the order start latitude, start longitude, end latitude, end longitude,
            // each through DoubleToStringDot.
            Body.CloseElement(new ElementTag(StringTable.StringEntry1298()).Attr(StringTable.StringEntry1299(), ValueConverter.DoubleToStringDot(startLatitude)).Attr(StringTable.StringEntry1300(), ValueConverter.DoubleToStringDot(startLongitude)).Attr(StringTable.StringEntry1301(), ValueConverter.DoubleToStringDot(endLatitude)).Attr(StringTable.StringEntry1302(), ValueConverter.DoubleToStringDot(endLongitude)).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1289(), name ?? StringTable.LookupString2()));
        }

        //
        // Draw a label
        // Parameters:
        // height: Height
        // fieldOfView: Field of view
        // latitude: Latitude
        // longitude: Longitude
        public void AddText(int height, int fieldOfView, double latitude, double longitude)
        {
            // Longitude comes before latitude in the attribute value. Both numbers use ToString
            // and then have LookupString54 replaced by LookupString36.
            string longitudeText = longitude.ToString() ?? StringTable.LookupString2();
            longitudeText = longitudeText.Replace(StringTable.LookupString54(), StringTable.LookupString36());
            string latitudeText = latitude.ToString() ?? StringTable.LookupString2();
            latitudeText = latitudeText.Replace(StringTable.LookupString54(), StringTable.LookupString36());
            // Leaves the tag open and raises the level, so AddRoot must be called afterwards to
            // close it.
            Body.AppendLine(new ElementTag(StringTable.StringEntry1303()).Attr(StringTable.StringEntry1304(), StringTable.StringEntry1305() + height.ToString() + StringTable.LookupString54() + fieldOfView.ToString() + StringTable.StringEntry1306() + longitudeText + StringTable.StringEntry1307() + latitudeText + StringTable.LookupString209()));
        }

        // Closes the tag opened by AddText
        public void AddRoot()
        {
            // Pairs with AddText. Called without it, this lowers the level below that of the
            // enclosing tag.
            Body.CloseLine(StringTable.StringEntry1303());
        }

        //
        // Draw a path
        // Parameters:
        // points: Vertices
        // height: Height of the line
        // color: Outline colour and border
        public void AddPath(PointList points, double height, string color)
        {
            var body = Body;
            var tag = new ElementTag(StringTable.StringEntry1308());
            string pointsKey = StringTable.StringEntry1309();
            object pointsText;
            // A null list is written with LookupString2 as the points value instead of failing.
            if (points == null)
            {
                pointsText = null;
            }
            else
            {
                pointsText = points.ToString();
            }
            if (pointsText == null)
            {
                pointsText = StringTable.LookupString2();
            }
            // The last attribute is the fixed GetString667. The four-argument overload takes it
            // from fill instead.
            body.CloseElement(tag.Attr(pointsKey, (string)pointsText).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1289(), color ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1287(), StringTable.GetString667()));
        }

        //
        // Draw a path
        // Parameters:
        // points: Vertices
        // height: Height of the line
        // color: Outline colour and border
        // fill: Fill
        public void AddPath(PointList points, double height, string color, string fill)
        {
            var body = Body;
            var tag = new ElementTag(StringTable.StringEntry1308());
            string pointsKey = StringTable.StringEntry1309();
            object pointsText;
            if (points == null)
            {
                pointsText = null;
            }
            else
            {
                pointsText = points.ToString();
            }
            if (pointsText == null)
            {
                pointsText = StringTable.LookupString2();
            }
            // fill has no null fallback, so a null value is concatenated as empty text when the
            // tag is written.
            body.CloseElement(tag.Attr(pointsKey, (string)pointsText).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1289(), color ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1287(), fill));
        }

        //
        // Draw an arc
        // Parameters:
        // latitude: Latitude of the centre
        // longitude: Longitude of the centre
        // radius: Radius
        // start: Start (degree)
        // end: End (degree)
        // height: Height of the line
        // color: Outline colour and border
        public void AddArc(double latitude, double longitude, double radius, double start, double end, double height, string color)
        {
            PointList points = new PointList();
            // Samples every 5 degrees from start up to and including end: start 0 and end 90 give
            // 19 points. If start is greater than end, the list is empty.
            for (double angle = start; angle <= end; angle += 5d)
            {
                double radians = angle / 180.0 * Math.PI;
                // Radius is added to the degree values directly. Angle 0 gives (latitude + radius,
                // longitude), and angle 90 gives (latitude, longitude - radius).
                double pointLatitude = latitude + radius * System.Math.Cos(radians);
                double pointLongitude = longitude - radius * System.Math.Sin(radians);
                points.Add(new Point(pointLatitude, pointLongitude));
            }
            AddPath(points, height, color);
        }

        //
        // Draw a closed path
        // Parameters:
        // points: Vertices
        // height: Height of the line
        // color: Outline colour and border
        public void AddPathClosed(PointList points, double height, string color)
        {
            var body = Body;
            // Same attributes as AddPath, under the tag StringEntry1310.
            var tag = new ElementTag(StringTable.StringEntry1310());
            string pointsKey = StringTable.StringEntry1309();
            object pointsText;
            if (points == null)
            {
                pointsText = null;
            }
            else
            {
                pointsText = points.ToString();
            }
            if (pointsText == null)
            {
                pointsText = StringTable.LookupString2();
            }
            body.CloseElement(tag.Attr(pointsKey, (string)pointsText).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1289(), color ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1287(), StringTable.GetString667()));
        }

        //
        // Draw a closed path
        // Parameters:
        // points: Vertices
        // height: Height of the line
        // color: Outline colour and border
        // fill: Fill
        public void AddPathClosed(PointList points, double height, string color, string fill)
        {
            var body = Body;
            var tag = new ElementTag(StringTable.StringEntry1310());
            string pointsKey = StringTable.StringEntry1309();
            object pointsText;
            if (points == null)
            {
                pointsText = null;
            }
            else
            {
                pointsText = points.ToString();
            }
            if (pointsText == null)
            {
                pointsText = StringTable.LookupString2();
            }
            body.CloseElement(tag.Attr(pointsKey, (string)pointsText).Attr(StringTable.StringEntry1290(), ValueConverter.DoubleToStringDot(height)).Attr(StringTable.StringEntry1289(), color ?? StringTable.LookupString2()).Attr(StringTable.StringEntry1287(), fill));
        }

        //
        // Draw a closed arc
        // Parameters:
        // latitude: Latitude of the centre
        // longitude: Longitude of the centre
        // radius: Radius
        // start: Start (degree)
        // end: End (degree)
        // height: Height of the line
        // color: Outline colour and border
        public void AddArcClosed(double latitude, double longitude, double radius, double start, double end, double height, string color)
        {
            PointList points = new PointList();
            // Same sampling as AddArc; only the path tag written at the end differs.
            for (double angle = start; angle <= end; angle += 5d)
            {
                double radians = angle / 180.0 * Math.PI;
                double pointLatitude = latitude + radius * System.Math.Cos(radians);
                double pointLongitude = longitude - radius * System.Math.Sin(radians);
                points.Add(new Point(pointLatitude, pointLongitude));
            }
            AddPathClosed(points, height, color);
        }

        //
        // Draw a ring segment between two radii
        // Parameters:
        // latitude: Latitude of the centre
        // longitude: Longitude of the centre
        // innerRadius: Radius walked back from end to start
        // outerRadius: Radius walked from start to end
        // start: Start (degree)
        // end: End (degree)
        // height: Height of the line
        // color: Outline colour and border
        // fill: Fill
        public void AddArcPair(double latitude, double longitude, double innerRadius, double outerRadius, double start, double end, double height, string color, string fill)
        {
            PointList points = new PointList();
            double angle, radians, pointLatitude, pointLongitude, endRadians, endLatitude, endLongitude;
            // The outer edge stops before end, and end is then added exactly. This keeps end in
            // the path even when end - start is not a multiple of 5.
            for (angle = start; angle < end; angle += 5d)
            {
                radians = angle / 180.0 * Math.PI;
                pointLatitude = latitude + outerRadius * System.Math.Cos(radians);
                pointLongitude = longitude - outerRadius * System.Math.Sin(radians);
                points.Add(new Point(pointLatitude, pointLongitude));
            }
            endRadians = end / 180.0 * Math.PI;
            endLatitude = latitude + outerRadius * System.Math.Cos(endRadians);
            endLongitude = longitude - outerRadius * System.Math.Sin(endRadians);
            points.Add(new Point(endLatitude, endLongitude));
            // Walks the inner radius back from end, then adds start exactly. With start 0 and end
            // 12, the outer edge gets 0, 5, 10, 12 and the inner edge 12, 7, 2, 0, eight points in
            // all.
            for (double backAngle = end; backAngle > start; backAngle -= 5d)
            {
                double backRadians, backLatitude, backLongitude;
                backRadians = backAngle / 180.0 * Math.PI;
                backLatitude = latitude + innerRadius * System.Math.Cos(backRadians);
                backLongitude = longitude - innerRadius * System.Math.Sin(backRadians);
                points.Add(new Point(backLatitude, backLongitude));
            }
            // When start equals end, both loops are empty and the path holds only two points at
            // that angle, outer then inner.
            double startRadians = start / 180.0 * Math.PI;
            var startLatitude = latitude + innerRadius * System.Math.Cos(startRadians);
            var startLongitude = longitude - innerRadius * System.Math.Sin(startRadians);
            points.Add(new Point(startLatitude, startLongitude));
            // Closed with the caller's fill, so the outer and inner edges form one ring segment.
            AddPathClosed(points, height, color, fill);
        }

        //
        // Create a folder with two styles
        // Parameters:
        // name: Name
        // left, top, right, bottom: Bounds
        // firstStyle: First style value
        // secondStyle: Second style value
        public void AddTable(string name, int left, int top, int right, int bottom, string firstStyle, string secondStyle)
        {
            // Opens two tags and closes them in reverse order, so the level returns to where it
            // was.
            Body.AppendLine(StringTable.StringEntry1311());
            Body.AppendLine(new ElementTag(StringTable.StringEntry1312()).Attr(StringTable.GetCachedString706(), name).Attr(StringTable.StringEntry1299(), left).Attr(StringTable.StringEntry1300(), top).Attr(StringTable.StringEntry1301(), right).Attr(StringTable.StringEntry1302(), bottom).Attr(StringTable.StringEntry1313(), StringTable.StringEntry1314()));
            // The two style entries are self-closing and differ in their StringEntry1316 value:
            // StringEntry1317 for the first and GetString690 for the second.
            Body.CloseElement(new ElementTag(StringTable.StringEntry1315()).Attr(StringTable.StringEntry1316(), StringTable.StringEntry1317()).Attr(StringTable.StringEntry1318(), firstStyle));
            Body.CloseElement(new ElementTag(StringTable.StringEntry1315()).Attr(StringTable.StringEntry1316(), StringTable.GetString690()).Attr(StringTable.StringEntry1318(), secondStyle));
            Body.CloseLine(StringTable.StringEntry1312());
            Body.CloseLine(StringTable.StringEntry1311());
        }

        //
        // Create a folder with two styles
        // Parameters:
        // name: Name
        // width: Width
        // color: Color
        // size: Size
        // firstStyle: First style value
        // secondStyle: Second style value
        public void AddRow(string name, int width, int color, int size, string firstStyle, string secondStyle)
        {
            // Same layout as AddTable, with width, colour and size in place of the bounds.
            Body.AppendLine(StringTable.StringEntry1311());
            Body.AppendLine(new ElementTag(StringTable.StringEntry1319()).Attr(StringTable.GetCachedString706(), name).Attr(StringTable.StringEntry1293(), width).Attr(StringTable.StringEntry1294(), color).Attr(StringTable.StringEntry1295(), size).Attr(StringTable.StringEntry1313(), StringTable.StringEntry1314()));
            Body.CloseElement(new ElementTag(StringTable.StringEntry1315()).Attr(StringTable.StringEntry1316(), StringTable.StringEntry1317()).Attr(StringTable.StringEntry1318(), firstStyle));
            Body.CloseElement(new ElementTag(StringTable.StringEntry1315()).Attr(StringTable.StringEntry1316(), StringTable.GetString690()).Attr(StringTable.StringEntry1318(), secondStyle));
            Body.CloseLine(StringTable.StringEntry1319());
            Body.CloseLine(StringTable.StringEntry1311());
        }

        // Wraps the text between a fixed prefix and suffix
        public string Wrap(string text)
        {
            return StringTable.StringEntry1320() + text + StringTable.LookupString209();
        }
    }
}
