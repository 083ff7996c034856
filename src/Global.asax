<%@ Application Language="C#" Inherits="BrabeFen.Global" %>
