<%@ Page Language="C#" Inherits="JpegImage" %>
